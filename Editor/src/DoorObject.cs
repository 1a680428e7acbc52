/*
 * Start or end door with a fixed 2x2 tile footprint; its type, position and visibility are copied
 * to and from MapLoader.DoorObject.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    class DoorObject : MapObject
    {
        public MapLoader.DoorType type;
        public bool isVisible = true;

        public DoorObject(Vector2 position, MapLoader.DoorType type)
            : base((int)position.X, (int)position.Y, 2, 2)
        {
            this.type = type;
        }

        public DoorObject(MapLoader.MapObject obj)
            : this(obj.position, ((MapLoader.DoorObject)obj).type)
        {
            isVisible = ((MapLoader.DoorObject)obj).isVisible;
        }

        public override MapLoader.MapObject GetLoaderObject()
        {
            return new MapLoader.DoorObject(new Vector2(Position.X, Position.Y), this.type) { 
                isVisible = isVisible
            };
        }
    }
}
