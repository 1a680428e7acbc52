/*
 * Base type for every editor map item. Its position is a rectangle in tile units, and drawing
 * multiplies it by 64 pixels per tile. GetObject builds a fresh object at tile (0,0) from a
 * palette name, and GetLoaderObject converts an object to its MapLoader form for saving.
 * SettleReferences, ExtractReferences and RemoveOrphans do nothing here; subclasses that link to
 * other objects override them to resolve indices after loading, turn links into indices before
 * saving, and drop links to orphaned objects.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tilesets;

namespace Editor
{
    public abstract class MapObject
    {
        protected Rectangle position;
        public virtual Rectangle Position { get { return position; }}
        /// <summary>
        /// Rectangle.Center is an integer point, so a 1x1 object at (3,4) gives (224,288), which is
        /// the middle of its tile, and a 2x2 object at (0,0) gives (96,96).
        /// </summary>
        public virtual Vector2 PixelCenter { get { return new Vector2((position.Center.X + 0.5f)*64, (position.Center.Y + 0.5f)*64); } }
        /// <summary>
        /// Width and Height are the pixel size of the themed image, not the footprint in tiles.
        /// </summary>
        public int Width { get { return ThemeManager.GetImage(this).Width; } }
	    public int Height { get { return ThemeManager.GetImage(this).Height; } }
        public abstract MapLoader.MapObject GetLoaderObject();

        /// <summary>
        /// Returns null for any name it does not know. Each shape-based object gets one tile at
        /// local (0,0), so its shape is not empty from the start. Spawner, AI waypoint and image
        /// objects start with Walker, START and an empty path.
        /// </summary>
        public static MapObject GetObject(string name)
        {
            switch (name)
            {
                case "start door":
                    return new DoorObject(Vector2.Zero, MapLoader.DoorType.START);
                case "end door":
                    return new DoorObject(Vector2.Zero, MapLoader.DoorType.END);
                case "end door zone":
                    {
                        DoorZoneObject end = new DoorZoneObject(Vector2.Zero);
                        end.shape.SetTileLocal(0, 0, new Tile(TilesetManager.GetTileset("zone")));
                        return end;
                    }
                case "walker enemy":
                    return new EnemyObject(Vector2.Zero, MapLoader.EnemyType.Walker);
                case "pacer enemy":
                    return new EnemyObject(Vector2.Zero, MapLoader.EnemyType.Pacer);
                case "climber enemy":
                    return new EnemyObject(Vector2.Zero, MapLoader.EnemyType.Climber);
                case "flyer enemy":
                    return new EnemyObject(Vector2.Zero, MapLoader.EnemyType.Flyer);
                case "button":
                    return new ButtonObject(Vector2.Zero);
                case "moving platform":
                    {
                        MovingPlatformObject mp = new MovingPlatformObject(Vector2.Zero);
                        mp.shape.SetTileLocal(0, 0, new Tile(TilesetManager.GetTileset("moving platform")));
                        return mp;
                    }
                case "moving platform waypoint":
                    return new MovingPlatformWaypoint(Vector2.Zero);
                case "popup trigger":
                    {
                        PopupTrigger trigger = new PopupTrigger(Vector2.Zero);
                        trigger.shape.SetTileLocal(0, 0, new Tile(TilesetManager.GetTileset("zone")));
                        return trigger;
                    }
                case "light zone":
                    {
                        LightZone zone = new LightZone(Vector2.Zero);
                        zone.shape.SetTileLocal(0, 0, new Tile(TilesetManager.GetTileset("light")));
                        return zone;
                    }
                case "spawner":
                    return new SpawnerObject(Vector2.Zero, MapLoader.EnemyType.Walker);
                case "checkpoint":
                    {
                        CheckpointObject newCheckpoint = new CheckpointObject(Vector2.Zero);
                        newCheckpoint.shape.SetTileLocal(0, 0, new Tile(TilesetManager.GetTileset("zone")));
                        return newCheckpoint;
                    }
                case "ai waypoint":
                    return new AIWaypointObject(Vector2.Zero, MapLoader.AIWaypointType.START);
                case "image":
                    return new ImageObject(Vector2.Zero, "");
                default:
                    return null;
            }
        }

        public MapObject(Rectangle position)
        {
            this.position = position;
        }

        public MapObject(int x, int y, int width, int height)
        {
            position = new Rectangle(x, y, width, height);
        }

        public virtual void Draw(SpriteBatch batch)
        {
            Texture2D image = ThemeManager.GetImage(this);
            // The origin centers the image on the footprint horizontally and lines up its bottom
            // with the footprint's bottom. For example, a 128x96 image on a 1x1 footprint gets
            // origin (32,32). Integer division rounds down odd widths.
            batch.Draw(
                image,
                new Vector2(position.X * 64, position.Y * 64),
                null,
                Color.White,
                0f,
                new Vector2(image.Width / 2 - 64 * position.Width / 2, image.Height - 64 * position.Height),
                1f,
                SpriteEffects.None,
                1f);
        }

        public virtual void DrawOutline(SpriteBatch batch, Color color)
        {
            // Fills the footprint by stretching the shared white texture over it, tinted with the
            // given color.
            batch.Draw(Global.gameProperties.white, new Rectangle(position.X * 64, position.Y * 64, position.Width * 64, position.Height * 64), color);
        }

        public virtual void DrawSelected(SpriteBatch batch)
        {
            DrawOutline(batch, new Color(0f, 1f, 0f, 0.5f));
        }

        public virtual bool Contains(Point point)
        {
            return position.Contains(point);
        }

        /// <summary>
        /// Float coordinates are truncated toward zero, and the footprint size stays the same.
        /// </summary>
        public virtual void Move(Vector2 newPosition)
        {
            position.X = (int)newPosition.X;
            position.Y = (int)newPosition.Y;
        }

        public virtual void SettleReferences()
        {

        }

        public virtual void ExtractReferences()
        {

        }

        /// <summary>
        /// Subclasses return how many links they dropped; the base class has no links, so it
        /// returns 0.
        /// </summary>
        public virtual int RemoveOrphans()
        {
            return 0;
        }
    }
}
