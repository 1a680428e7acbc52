using System.Linq;
using Microsoft.Xna.Framework;
using System.IO;

namespace MapLoader
{
    /// <summary>
    /// Entities that have AI can navigate through AI waypoint pairs.
    /// </summary>
    public class AIWaypointObject : MapObject
    {
        /// <summary>
        /// START or END, marking which end of a waypoint pair this is.
        /// </summary>
        public AIWaypointType waypointType;
        
        public AIWaypointObject(Vector2 position, AIWaypointType type) : base(position) {
            this.waypointType = type;
        }
    
        /// <summary>
        /// Read an object of this type from a file, at the version specified.
        /// </summary>
        public static MapObject Read(BinaryReader read, int version)
        {
            AIWaypointObject r;
            {
                // X, Y and waypoint type; no version-dependent fields.
                r = new AIWaypointObject(new Vector2(
                    read.ReadInt32(),
                    read.ReadInt32()),
                    (AIWaypointType)read.ReadInt32());
            }
            return r;
        }

        /// <summary>
        /// Write this object to a file, in the current object's format.
        /// </summary>
        public override void Write(BinaryWriter write)
        {
            write.Write((int)position.X);
            write.Write((int)position.Y);
            write.Write((int)waypointType);
        }
    }
}
