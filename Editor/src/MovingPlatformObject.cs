/*
 * Tile-shaped moving platform whose path is a linked chain of MovingPlatformWaypoint objects,
 * starting at first. It is also a button target, identified on save by thisN. On load, firstN is
 * resolved into first through SettleReferences. On save, ExtractReferences writes firstN and thisN
 * before GetLoaderObject copies them. When selected, it draws arrows along the chain and outlines
 * the platform's shape at each waypoint after the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    class MovingPlatformObject : ShapeObject, ButtonTarget
    {
        public MovingPlatformWaypoint first;
        /// <summary>
        /// Static and shared by all platforms; every constructor call loads the texture again and
        /// replaces the reference.
        /// </summary>
        private static Texture2D arrowLine;
        public bool counterweight;
        public int firstN;
        public int thisN;

        public int GetThisN() { return thisN; }

        public override int RemoveOrphans()
        {
            // Checks only the head of the chain; links between later waypoints are handled by each
            // waypoint's own RemoveOrphans.
            if (Global.gameProperties.map.IsOrphan(first))
            {
                first = null;
                return 1;
            }
            return 0;
        }

        public bool drawTrack = true;

        public MovingPlatformObject(Vector2 position)
            : base(position)
        {
            arrowLine = Global.gameProperties.content.Load<Texture2D>("arrows");
        }

        public MovingPlatformObject(MapLoader.MapObject obj)
            : this(obj.position)
        {
            MapLoader.MovingPlatformObject mp = (MapLoader.MovingPlatformObject)obj;
            firstN = mp.firstN;
            thisN = mp.thisN;
            drawTrack = mp.drawTrack;
            counterweight = mp.counterweight;
            this.shape = mp.shape;
            shape.LoadTilesetsFromIndex();
        }

        public override void DrawSelected(SpriteBatch batch)
        {
            MovingPlatformWaypoint lead = null;
            MovingPlatformWaypoint last = first;
            // Records waypoints already left behind, so a chain that loops back stops. For A→B→A,
            // the arrows A→B and B→A are each drawn once, and the loop ends when last returns to
            // A.
            List<MovingPlatformWaypoint> seen = new List<MovingPlatformWaypoint>();
            if (last != null)
            {
                lead = last.next;
            }
            while (lead != null && !seen.Contains(last))
            {
                Vector2 a = lead.PixelCenter;
                Vector2 d = last.PixelCenter;
                // Normalizing a zero vector gives NaN components; the inner loop's a != d check
                // keeps that direction from being used for drawing.
                Vector2 dir = Vector2.Normalize(a - d);
                Vector2 vect = new Vector2(d.X, d.Y);
                // The angle of the direction in radians, which SpriteBatch uses to turn each arrow
                // segment along the path.
                float rot = (float)Math.Atan2(dir.Y, dir.X);
                // Draws arrow segments, each clipped to the remaining distance, until the cursor
                // passes the next waypoint on both axes; two waypoints on one tile get no arrow.
                while (a != d && (Math.Sign(vect.X - a.X) != Math.Sign(dir.X) || Math.Sign(vect.Y - a.Y) != Math.Sign(dir.Y)))
                {
                    // For an arrow image 100 pixels wide and a gap of 250 pixels, segments of 100,
                    // 100 and 50 pixels are drawn. The origin's vertical half-height centers each
                    // strip on the path.
                    batch.Draw(arrowLine, vect, new Rectangle(0, 0, (int)Math.Min(Vector2.Distance(a, vect), arrowLine.Width), arrowLine.Height), Color.White, rot, new Vector2(0, arrowLine.Height / 2), 1, SpriteEffects.None, 1);
                    vect += dir * arrowLine.Width;
                }
                seen.Add(last);
                last = lead;
                lead = lead.next;
                // Shows where the platform's shape will sit at each waypoint after the first,
                // drawn at that waypoint's tile position.
                shape.DrawOutline(batch, Color.Green, new Vector2(last.Position.X, last.Position.Y));
            }

            if (first != null)
            {
                // The head waypoint is outlined in red even when it has no successor and no arrows
                // are drawn.
                first.DrawOutline(batch, new Color(1f, 0f, 0f, 0.5f));
            }
            base.DrawSelected(batch);
        }

        public override void SettleReferences()
        {
            first = LoadAide.GetWaypoint(firstN);
        }

        public override void ExtractReferences()
        {
            firstN = SaveAide.GetIndex(first);
            thisN = SaveAide.GetIndex(this);
        }

        public override MapLoader.MapObject GetLoaderObject()
        {
            MapLoader.MovingPlatformObject mp = new MapLoader.MovingPlatformObject(new Vector2(this.Position.X, this.Position.Y));
            mp.firstN = this.firstN;
            mp.thisN = this.thisN;
            mp.drawTrack = this.drawTrack;
            mp.shape = this.shape;
            mp.counterweight = counterweight;
            return mp;
        }
    }
}
