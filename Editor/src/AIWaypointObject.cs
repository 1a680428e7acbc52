/*
 * Editor-side waypoint marker, one tile in size, that converts to and from the loader's waypoint
 * object and carries only its position and waypoint type.
 */
using Microsoft.Xna.Framework;

namespace Editor
{
    class AIWaypointObject : MapObject
    {
        public MapLoader.AIWaypointType type;
        public AIWaypointObject(Vector2 position, MapLoader.AIWaypointType type)
            : base((int)position.X, (int)position.Y, 1, 1)
        {
            this.type = type;
        }
        /// <summary>
        /// obj must be a loader waypoint object, or the cast throws.
        /// </summary>
        public AIWaypointObject(MapLoader.MapObject obj)
            : this(obj.position, ((MapLoader.AIWaypointObject)obj).waypointType)
        {
        }
        public override MapLoader.MapObject GetLoaderObject()
        {
            MapLoader.AIWaypointObject result = new MapLoader.AIWaypointObject(new Vector2(Position.X, Position.Y), type);
            return result;
        }
    }
}
