/*
 * Implements the editor's button, which points at target objects and may ride on a moving
 * platform. References are stored as object links (targets, attachedTo) while editing and as saved
 * indices (targetsN, attachedToN) on disk. When a button is built from a MapLoader object, only
 * the index fields are filled, so SettleReferences must run afterwards to turn them into links. On
 * save, ExtractReferences must run before GetLoaderObject, because GetLoaderObject copies only the
 * index fields. RemoveOrphans drops links to objects the map reports as orphans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    class ButtonObject : MapObject
    {
        /// <summary>
        /// Static and shared by every button: each new button made with the Vector2 constructor
        /// takes this type, so changing it changes what later placements get.
        /// </summary>
        public static MapLoader.ButtonType selectedType = MapLoader.ButtonType.SinglePress;
        public bool startState;
        public MapLoader.ButtonType type;
        public double rotation;
        public List<ButtonTarget> targets;
        /// <summary>
        /// Saved indices for targets, kept in the same order as the targets list; it stays unset
        /// until a loader object or ExtractReferences fills it.
        /// </summary>
        public List<int> targetsN;
        public MovingPlatformObject attachedTo;
        /// <summary>
        /// Saved index of attachedTo; ExtractReferences writes -1 when there is no attachment.
        /// </summary>
        public int attachedToN;

        public override int RemoveOrphans()
        {
            base.RemoveOrphans();
            // Counts every link dropped, targets and attachment together: two orphaned targets
            // plus an orphaned platform return 3.
            int num_removed = 0;
            // Walks backwards so that removing the current entry shifts only entries that have
            // already been checked.
            for (int i = targets.Count - 1; i >= 0; i--)
            {
                // The cast to MapObject is needed because IsOrphan takes a MapObject and targets
                // holds ButtonTarget values.
                if (Global.gameProperties.map.IsOrphan((MapObject)targets[i]))
                {
                    removeButtonTarget(targets[i]);
                    num_removed++;
                }
            }
            if (Global.gameProperties.map.IsOrphan(attachedTo))
            {
                attachedTo = null;
                num_removed++;
            }
            return num_removed;
        }


        public ButtonObject(Vector2 position)
            : base((int)position.X, (int)position.Y, 1, 1)
        {
            // Only targets is created here; targetsN is left unset, so SettleReferences depends on
            // the loader constructor having filled it.
            targets = new List<ButtonTarget>();
            rotation = 0;
            this.type = selectedType;
        }

        public ButtonObject(MapLoader.MapObject obj)
            : this(obj.position)
        {
            MapLoader.ButtonObject btn = (MapLoader.ButtonObject)obj;
            this.startState = btn.startState;
            this.type = btn.type;
            this.rotation = btn.rotation;
            this.targetsN = btn.targetNumbers;
            this.attachedToN = btn.attachedToN;
        }

        public void addButtonTarget(ButtonTarget target)
        {
            // The Contains check keeps the targets list free of duplicates when targets are added
            // through this method.
            if (!targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        public void removeButtonTarget(ButtonTarget target)
        {
            targets.Remove(target);
        }

        public override void Draw(SpriteBatch batch)
        {
            Texture2D image = ThemeManager.GetImage(this);
            // Positions are in tiles, and each tile is 64 pixels; adding 32 reaches the tile's
            // center, and the origin (32,32) rotates the image about that point, so a 64x64 image
            // turns in place.
            batch.Draw(image, new Rectangle(position.X * 64 + 32, position.Y * 64 + 32, image.Width, image.Height), null, Color.White, (float)this.rotation, new Vector2(32, 32), SpriteEffects.None, 1f);
        }

        public override void DrawSelected(SpriteBatch batch)
        {
            foreach (ButtonTarget target in targets)
            {
                // Targets are outlined in half-transparent red, the carrying platform in blue, and
                // then the base class draws the button's own green outline.
                target.DrawOutline(batch, new Color(1f, 0f, 0f, 0.5f));
            }
            if (attachedTo != null)
            {
                attachedTo.DrawOutline(batch, new Color(0f, 0f, 1f, 0.5f));
            }
            base.DrawSelected(batch);
        }

        public override void SettleReferences()
        {
            // Only positive indices are resolved, so the -1 that ExtractReferences writes for "no
            // attachment" leaves attachedTo null.
            if (attachedToN > 0)
            {
                attachedTo = LoadAide.GetTarget(attachedToN) as MovingPlatformObject;
            }
            foreach (int number in targetsN)
            {
                // Appends without the duplicate check that addButtonTarget makes, and adds to any
                // targets already in the list.
                targets.Add(LoadAide.GetTarget(number));
            }
        }

        public override void ExtractReferences()
        {
            // The list is rebuilt on each save, and attachedToN is -1 when there is no attachment.
            targetsN = new List<int>();
            attachedToN = -1;
            if (attachedTo != null)
            {
                attachedToN = SaveAide.GetIndex(attachedTo);
            }
            foreach (ButtonTarget target in targets)
            {
                targetsN.Add(SaveAide.GetIndex(target));
            }
        }

        public override MapLoader.MapObject GetLoaderObject()
        {
            return new MapLoader.ButtonObject(new Vector2(this.Position.X, this.Position.Y)) { 
                startState = this.startState,
                type = this.type,
                rotation = this.rotation,
                targetNumbers = targetsN,
                attachedToN = attachedToN
            };
        }
    }
}
