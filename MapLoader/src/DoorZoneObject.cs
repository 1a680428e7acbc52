using System.Linq;
using Microsoft.Xna.Framework;
using Tilesets;
using System.IO;

namespace MapLoader {
    /// <summary>
    /// These skip the endgame and move the player to the next room.
    /// </summary>
    public class DoorZoneObject : ShapeObject {
        /// <summary>
        /// if true, then when passing between the room this is in and the room it exits to, Jacob will 
        /// end up on the right of the exit door
        /// </summary>
        public bool exitsRight = true;
        
		/// <summary>
		/// Shape-only zone with one exit-side flag.
		/// </summary>
		public DoorZoneObject(Vector2 position) : base(position)
        {
            
        }
        /// <summary>
        /// Read an object of this type from a file, at the version specified.
        /// </summary>
        public static MapObject Read(BinaryReader read, int version)
        {

            DoorZoneObject r = new DoorZoneObject(Vector2.Zero);

            // Unlike the other shape readers this one does not copy shape.position into position.
            r.shape = new TileGroup(read, version);
			// The exit side was added in version 20; older zones exit on the right.
			if (version >= 20) {
				r.exitsRight = read.ReadBoolean ();
			}
			else {
				r.exitsRight = true;
			}
            return r;
        }

        /// <summary>
        /// Write this object to a file, in the current object's format.
        /// </summary>
        public override void Write(BinaryWriter write)
        {
            // Shape then flag, matching Read.
            shape.Write(write);
			write.Write (exitsRight);
        }
    }
}
