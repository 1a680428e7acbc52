using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Tilesets;
using System.IO;

namespace MapLoader {
    /// <summary>
    /// This thing pops up text when touched, with an answer location (currently an album track).
    /// </summary>
    public class PopupTrigger : ShapeObject {

        /// <summary>
        /// The text shown when triggered
        /// </summary>
        public String text = "";
        /// <summary>
        /// When the solution is accepted, it will snap Jacob to this album index
        /// </summary>
        public int albumIndex = 0;
        /// <summary>
        /// Stored from version 18; older popups are Normal.
        /// </summary>
        public PopupType popupType = PopupType.Normal;
        
		public PopupTrigger(Vector2 position) : base(position)
        {
            
        }
    
        /// <summary>
        /// Read an object of this type from a file, at the version specified.
        /// </summary>
        public static MapObject Read(BinaryReader read, int version)
        {

            PopupTrigger r = new PopupTrigger(Vector2.Zero);

            // The text comes before the shape in the file, unlike other shape objects, so Write
            // must keep that order.
            r.text = read.ReadString();
            r.shape = new TileGroup(read, version);
            r.position = r.shape.position;

            // Album index appears from version 5; older popups use 0.
            if (version >= 5)
            {
                r.albumIndex = read.ReadInt32();
            }
            if (version >= 18)
            {
                r.popupType = (PopupType)read.ReadInt32();
            }
            return r;
        }

        /// <summary>
        /// Write this object to a file, in the current object's format.
        /// </summary>
        public override void Write(BinaryWriter write)
        {
            // Text first, then shape, then album index and popup type.
            write.Write(text);
            shape.Write(write);
            write.Write(albumIndex);
            write.Write((int)popupType);
        }
    }
}
