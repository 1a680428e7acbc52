using System;
using System.Linq;
using Microsoft.Xna.Framework;
using System.IO;

namespace MapLoader
{
    /// <summary>
    /// This puts an image, with the specified key, in the map.
    /// </summary>
   
    public class ImageObject : MapObject
    {
        /// <summary>
        /// When true the image draws in front of the map rather than behind.
        /// </summary>
        public bool foreground;
        public bool flipx, flipy;
        public String textureKey = "";
        public ImageObject(Vector2 position, String textureKey)
            : base(position)
        {
            this.textureKey = textureKey;
        }

        /// <summary>
        /// Read an object of this type from a file, at the version specified.
        /// </summary>
        
         public static MapObject Read(BinaryReader read, int version)
        {
            // X, Y then the texture key string, then the three flags.
            ImageObject r = new ImageObject(new Vector2(
                    read.ReadInt32(),
                    read.ReadInt32()),
                    read.ReadString());
            r.foreground = read.ReadBoolean();
            r.flipx = read.ReadBoolean();
            r.flipy = read.ReadBoolean();
            return r;
        }

        /// <summary>
        /// Write this object to a file, in the current object's format.
        /// </summary>
        public override void Write(BinaryWriter write)
        {
            write.Write((int)position.X);
            write.Write((int)position.Y);
            write.Write(textureKey);
            write.Write(foreground);
            write.Write(flipx);
            write.Write(flipy);
        }
    }
}
