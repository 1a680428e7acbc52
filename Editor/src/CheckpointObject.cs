/*
 * Tile-shaped checkpoint that converts to and from MapLoader.CheckpointObject, carrying its
 * position and its tile shape. After loading, the tilesets of the shape are rebuilt from their
 * saved indices.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    class CheckpointObject : ShapeObject
    {
        public CheckpointObject(Vector2 position)
            : base(position)
        {

        }

        public CheckpointObject(MapLoader.MapObject obj)
            : this(obj.position)
        {
            // The cast throws InvalidCastException if obj is not a MapLoader.CheckpointObject.
            MapLoader.CheckpointObject check = (MapLoader.CheckpointObject)obj;
            this.shape = check.shape;
            shape.LoadTilesetsFromIndex();
        }

        public override MapLoader.MapObject GetLoaderObject()
        {
            MapLoader.CheckpointObject check = new MapLoader.CheckpointObject(new Vector2(this.Position.X, this.Position.Y));
            check.shape = this.shape;
            return check;
        }
    }
}
