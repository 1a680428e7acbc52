using System.Linq;
using Microsoft.Xna.Framework;
using Tilesets;
using System.IO;

namespace MapLoader {
    /// <summary>
    /// Stepping on the triggers set player death position.
    /// </summary>
    public class CheckPointZone : ShapeObject {
        /// <summary>
        /// When stepping on this checkpoint, set Jacobs post-death position to here.
        /// </summary>
		public CheckPointZone(Vector2 position) : base(position)
        {
            
        }
        /// <summary>
        /// Read an object of this type from a file, at the version specified.
        /// </summary>
        public static MapObject Read(BinaryReader read, int version)
        {

            CheckPointZone r = new CheckPointZone(Vector2.Zero);

            r.shape = new TileGroup(read, version);
            r.position = r.shape.position;
            // Files before version 19 carry two extra floats after the shape; they are read and
            // discarded to keep the stream aligned.
            if (version < 19) { read.ReadSingle(); read.ReadSingle(); }
            return r;
        }

        /// <summary>
        /// Write this object to a file, in the current object's format.
        /// </summary>
        public override void Write(BinaryWriter write)
        {
            //save the shape, that's all we need
            shape.Write(write);
        }
    }
}
