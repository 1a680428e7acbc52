/*
 * Tile-shaped checkpoint zone that converts to and from MapLoader.CheckPointZone by carrying only
 * its position and its tile shape.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    class CheckPointZone : ShapeObject
    {
        public CheckPointZone(Vector2 position)
            : base(position)
        {

        }

        public CheckPointZone(MapLoader.MapObject obj)
            : this(obj.position)
        {
            MapLoader.CheckPointZone check = (MapLoader.CheckPointZone)obj;
            // Unlike the other shape objects here, the loaded shape does not call
            // LoadTilesetsFromIndex.
            this.shape = check.shape;
        }

        public override MapLoader.MapObject GetLoaderObject()
        {
            MapLoader.CheckPointZone check = new MapLoader.CheckPointZone(new Vector2(this.Position.X, this.Position.Y));
            check.shape = this.shape;
            return check;
        }
    }
}
