using System;
using System.Linq;
using Microsoft.Xna.Framework;
using System.IO;

namespace MapLoader
{
    /// <summary>
    /// Object for doors, which players can pass through at will. Must have two, so what's here?
    /// </summary>
    public class DoorObject : MapObject
    {
        public bool isVisible = true;

        public DoorObject(Vector2 position, DoorType type) : base(position) 
        { 
            this.type = type;
        }

        /// <summary>
        /// The start of the door is red, the end is blue.
        /// </summary>
        public DoorType type;

        /// <summary>
        /// Read an object of this type from a file, at the version specified.
        /// </summary>
        public static MapObject Read(BinaryReader read, int version)
        {
            DoorObject r;
            {
                // Field order is X, Y, type; Write must emit the same order or every later object
                // in the file shifts.
                r = new DoorObject(new Vector2(
                    read.ReadInt32(),
                    read.ReadInt32()),
                    (DoorType)read.ReadInt32());
                // The visibility flag only exists from version 11; older doors keep the default of
                // visible.
                if (version >= 11)
                {
                    r.isVisible = read.ReadBoolean();
                }
            }
            return r;
        }

        /// <summary>
        /// Write this object to a file, in the current object's format.
        /// </summary>
        public override void Write(BinaryWriter write)
        {
            // Positions are truncated to whole pixels, so a fractional position like 10.7 comes
            // back as 10.
            write.Write((int)position.X);
            write.Write((int)position.Y);
            write.Write((int)type);
            // Always written, since Write emits the current format regardless of the version the
            // map was loaded from.
            write.Write(isVisible);
        }
    }
}
