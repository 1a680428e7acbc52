/*
 * Defines the shared behavior of floor buttons. Each update rebuilds the hit box, following a tied
 * moving platform if there is one, then tests it against the player, enemies, other moving
 * platforms and, for tied buttons, solid tiles. The result becomes press and release edges, and
 * subclasses decide what those do to the targets in targetList. Drawing turns the tile-sized
 * sprite about its centre, and setRotation turns the hit box to match. Checkpoint saving and
 * loading pass one Button_CheckpointData per button through the Checkpoint object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapLoader;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DorreLio {
    /// <summary>
    /// A device that triggers targets and may be triggered by the player, an enemy, or a weight.
    /// </summary>
    abstract class Button {

        /// <summary>
        /// Set when press fires and cleared only by release or reset, so edge detection treats the
        /// button as held until one of those runs.
        /// </summary>
        protected bool isPressed = false;
        /// <summary>
        /// Rebuilt from scratch at the start of every update; true if anything overlaps the hit box
        /// this frame.
        /// </summary>
        protected bool collided;

        /// <summary>
        /// Hit-box top-left before any tied platform offset; setRotation replaces it with the
        /// rotated box's corner.
        /// </summary>
        protected Vector2 originalPosition;
        protected Vector2 position;
        /// <summary>
        /// Sprite top-left as passed in, kept so a tied platform's offset is re-applied each frame
        /// instead of piling up.
        /// </summary>
        protected Vector2 originalDrawPos;
        protected Vector2 drawPos;

        protected Rectangle bounds;
        /// <summary>
        /// Angle in radians, since it feeds Math.Cos, Math.Sin and the SpriteBatch rotation.
        /// </summary>
        protected double rotation = 0;

        public List<Target> targetList;
        public List<int> targetNumbers;
        public int attachedToN;

        public Button(Vector2 position) {
            drawPos = position;
            originalDrawPos = drawPos;
            // The hit box sits inside the tile: a position of (128, 256) gives (138.67, 304), and
            // the truncated rectangle is (138, 304, 42, 16).
            this.position = new Vector2(position.X + 32f / 3, position.Y + 48);
            originalPosition = this.position;
            bounds = new Rectangle((int) this.position.X, (int) this.position.Y, 42, 16);
            targetList = new List<Target>();
            targetNumbers = new List<int>();
            
        }

        /// <summary>
        /// Moving platform the button rides on; when set, update moves the button with it and also
        /// tests solid tiles.
        /// </summary>
        public MovingPlatform tiedTo { get; private set; }

        public void setTiedTo(MovingPlatform mp) {
            tiedTo = mp;
        }

        /// <summary>
        /// Add a new target to this button's target list.
        /// </summary>
        /// <param name="t"> Target to be added. </param>
        public void addTarget(Target t) {
            if (t != null) {
                this.targetList.Add(t);
            }
        }

        /// <summary>
        /// Rotates the sprite and updates the collision bounds accordingly
        /// </summary>
        /// <param name="rotation"></param>
        public void setRotation(double rotation) {
            this.rotation = rotation;

            Vector2 topLeft = new Vector2(bounds.Left, bounds.Top);
            Vector2 botRight = new Vector2(bounds.Right, bounds.Bottom);
            // The pivot is the tile centre, the same point draw uses as its sprite origin, so the
            // box and the sprite turn together.
            Vector2 center = new Vector2(drawPos.X + (MapManager.standardTileSize / 2), drawPos.Y + (MapManager.standardTileSize / 2));

            topLeft = Vector2.Subtract(topLeft, center);
            botRight = Vector2.Subtract(botRight, center);

            // Standard 2D rotation of each corner about the pivot; with a rotation of π the corner
            // offsets just change sign.
            topLeft = new Vector2((float)((Math.Cos(rotation) * topLeft.X) - (Math.Sin(rotation) * topLeft.Y)), (float)((Math.Sin(rotation) * topLeft.X) + (Math.Cos(rotation) * topLeft.Y)));
            botRight = new Vector2((float)((Math.Cos(rotation) * botRight.X) - (Math.Sin(rotation) * botRight.Y)), (float)((Math.Sin(rotation) * botRight.X) + (Math.Cos(rotation) * botRight.Y)));

            topLeft = Vector2.Add(topLeft, center);
            botRight = Vector2.Add(botRight, center);


            // Only two opposite corners are rotated and then rebuilt with min and abs into an
            // axis-aligned box, which matches the true shape at multiples of a quarter turn.
            bounds = new Rectangle((int)Math.Min(topLeft.X, botRight.X), (int)Math.Min(topLeft.Y, botRight.Y),
                                        (int)Math.Abs(topLeft.X - botRight.X), (int)Math.Abs(topLeft.Y - botRight.Y));
            // Storing the new corner here keeps the rotated box when update re-applies a tied
            // platform's offset.
            originalPosition = new Vector2(bounds.X, bounds.Y);
        }

        public virtual void update(MyGameTime gameTime) {
            collided = false;
            if(tiedTo != null) {
                // Position is rebuilt from the stored originals plus the platform's current
                // offset, so no drift builds up over frames.
                Vector2 editorOffset = tiedTo.getEditorOffset();
                position = originalPosition + editorOffset;
                drawPos = originalDrawPos + editorOffset;
                bounds.X = (int)position.X;
                bounds.Y = (int)position.Y;
            }
            Rectangle ownBounds = getBounds();

            if (ownBounds.Intersects(Global.gameState.player.getBounds())) {
                collided = true;
            }

            foreach (Enemy enemy in Global.gameState.enemies.enemies) {
                if (enemy is Flyer) {
                    Rectangle enemyBounds = enemy.getBounds();
                    // Flyers are tested with a box 15 pixels narrower than their width, placed at
                    // the enemy's position X rather than its bounds X.
                    enemyBounds.Width = enemy.width - 15;
                    enemyBounds.X = (int)enemy.position.X;
                    if (enemyBounds.Intersects(getBounds())) {
                        collided = true;
                    }
                }
                else {
                    Rectangle bound = getBounds();
                    if (bound.Intersects(enemy.getBounds())) {
                        collided = true;
                    }
                }
            }

            foreach(MovingPlatform mp in Global.gameState.level.currentMap.movingPlatforms) {
                // The carrying platform is excluded; any other platform overlapping the box counts
                // as pressing it.
                if(mp != tiedTo && mp.shape.Intersects(getBounds())) {
                    collided = true;
                }
            }

            if (tiedTo != null) {
                // Dividing by 64 gives the tile column and row of the box's top-left; the 3×3
                // block from there is scanned, skipping cells off the map and empty or
                // tileset-less tiles.
                Vector2 globalPos = new Vector2((float)Math.Floor(position.X / 64), (float)Math.Floor(position.Y / 64));
                for (int i = (int)globalPos.X; i <= (int)globalPos.X + 2; i++) {
                    for (int j = (int)globalPos.Y; j <= (int)globalPos.Y + 2; j++) {
                        if (i >= 0 && i < Global.gameState.level.currentMap.width && j >= 0 && j < Global.gameState.level.currentMap.height && Global.gameState.level.currentMap.tiles[i, j] != null && Global.gameState.level.currentMap.tiles[i, j].tileset != null) {
                            if (getBounds().Intersects(new Rectangle(i * MapManager.standardTileSize, j * MapManager.standardTileSize, MapManager.standardTileSize, MapManager.standardTileSize))) {
                                collided = true;
                            }
                        }
                    }
                }
            }

            // press fires once when contact begins and release once when contact ends; press never
            // runs while isPressed is already true.
            if (collided && !isPressed) {
                isPressed = true;
                press();
            }
            // release has to clear isPressed; an override that leaves it set, as
            // SinglePushButton's does, stops press from ever firing again.
            if (!collided && isPressed) {
                release();
            }
        }

        protected virtual void release() {
            isPressed = false;
        }

        public Rectangle getBounds() {
            return bounds;
        }

        /// <summary>
        /// Default yellow textures; ToggleSwitch and its subclasses choose from the plain and red
        /// sets instead.
        /// </summary>
        public virtual Texture2D getTexture() {
            if (isPressed) {
                return Global.gameState.buttons.onTextureYellow;
            } else {
                return Global.gameState.buttons.offTextureYellow;
            }
        }

        public virtual void draw(SpriteBatch spriteBatch, MyGameTime gameTime) {
            // The destination is shifted by half a tile because the origin is the tile centre, so
            // the sprite still covers the tile at drawPos while turning about its middle.
            spriteBatch.Draw(getTexture(),
                                new Rectangle((int)drawPos.X + MapManager.standardTileSize / 2, (int)drawPos.Y + MapManager.standardTileSize / 2, MapManager.standardTileSize, MapManager.standardTileSize),
                                null,
                                MapManager.background.TileAmbientColor,
                                (float)rotation,
                                new Vector2(MapManager.standardTileSize / 2, MapManager.standardTileSize / 2),
                                SpriteEffects.None, 1.0f);

        }

        /// <summary>
        /// Resets the button to it's original state.
        /// </summary>
        public virtual void reset() {
            // Only the press state and the targets are reset; position, rotation and the tie stay
            // as they are.
            isPressed = false;
            foreach (Target t in targetList) {
                t.reset();
            }
        }

        protected abstract void press();

        public void saveCheckpoint(Checkpoint checkpoint) {
            Button_CheckpointData data = new Button_CheckpointData();

            data.isPressed = isPressed;

            // The hook runs before the data goes to the checkpoint, so subclasses can fill in
            // their own fields.
            saveAdditionalData(data);

            checkpoint.saveButton(data);
        }

        protected virtual void saveAdditionalData(Button_CheckpointData buttonData) {
        }

        public void loadCheckpoint(Checkpoint checkpoint) {
            // loadButton takes no key, so which record comes back depends on the Checkpoint;
            // ButtonManager loads buttons in the same list order it saved them.
            Button_CheckpointData data = checkpoint.loadButton();

            isPressed = data.isPressed;
            loadAdditionalData(data);
        }

        protected virtual void loadAdditionalData(Button_CheckpointData buttonData) {
        }

        
    }
}
