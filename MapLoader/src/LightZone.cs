using System.Linq;
using Microsoft.Xna.Framework;
using Tilesets;
using System.IO;

namespace MapLoader {
    /// <summary>
    /// These turn on and off when their button targets are active.
    /// </summary>
    public class LightZone : ShapeObject, ButtonTarget {
        
		public LightZone(Vector2 position) : base(position)
        {
            
        }
        /// <summary>
        /// Number used by buttons to find this zone through their target lists.
        /// </summary>
        public int thisN;
        public int GetThisN()
        {
            return this.thisN;
        }
        /// <summary>
        /// Read an object of this type from a file, at the version specified.
        /// </summary>
        public static MapObject Read(BinaryReader read, int version)
        {

            LightZone r = new LightZone(Vector2.Zero);

            
            // Shape then thisN; LightZone has no version-dependent fields.
            r.shape = new TileGroup(read, version);
            r.position = r.shape.position;
            r.thisN = read.ReadInt32();
            return r;
        }

        /// <summary>
        /// Write this object to a file, in the current object's format.
        /// </summary>
        public override void Write(BinaryWriter write)
        {
            shape.Write(write);
            write.Write(thisN);
        }
    }
}
