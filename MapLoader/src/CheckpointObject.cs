using System.Linq;
using Microsoft.Xna.Framework;
using Tilesets;
using System.IO;

namespace MapLoader {
    /// <summary>
    /// Checkpoints are places where Jacob can regenerate. Should be involved in setting the player spawn position, and killing jacob, but not toggling audio or visual style.
    /// </summary>
    public class CheckpointObject : ShapeObject {
		public CheckpointObject(Vector2 position) : base(position)
        {
            
        }
        /// <summary>
        /// Read an object of this type from a file, at the version specified.
        /// </summary>
        public static MapObject Read(BinaryReader read, int version)
        {

            // Position is replaced from the shape once it is read.
            CheckpointObject r = new CheckpointObject(Vector2.Zero);

            // The whole checkpoint is just its shape.
            r.shape = new TileGroup(read, version);
            r.position = r.shape.position;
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
