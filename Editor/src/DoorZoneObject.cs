/*
 * Tile-shaped door exit zone whose only setting, exitsRight, is copied to and from
 * MapLoader.DoorZoneObject along with its position and shape.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    class DoorZoneObject : ShapeObject
    {
        /// <summary>
        /// New zones exit to the right by default; zones loaded from a map take the value stored in
        /// the map.
        /// </summary>
        public bool exitsRight = true;

        public DoorZoneObject(Vector2 position)
            : base(position)
        {

        }

        public DoorZoneObject(MapLoader.MapObject obj)
            : this(obj.position)
        {
            MapLoader.DoorZoneObject doorZone = (MapLoader.DoorZoneObject)obj;
            shape = doorZone.shape;
            shape.LoadTilesetsFromIndex();
            exitsRight = doorZone.exitsRight;
        }

        public override MapLoader.MapObject GetLoaderObject()
        {
            MapLoader.DoorZoneObject end = new MapLoader.DoorZoneObject(new Vector2(Position.X, Position.Y));
            end.shape = shape;
            end.exitsRight = exitsRight;
            return end;
        }
    }
}
