// Stand-in for the missing art: writes MonoGame 3.8 DesktopGL .xnb files (uncompressed).
using System;
using System.IO;

namespace PlaceholderContent
{
    public static class Xnb
    {
        /// <summary>One object read by the named readers (the first reads the object).</summary>
        public static byte[] File(Action<BinaryWriter> data, params string[] readers)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write(new[] { (byte)'X', (byte)'N', (byte)'B', (byte)'d', (byte)5, (byte)0 });
            w.Write(0);
            Write7Bit(w, readers.Length);
            foreach (string reader in readers)
            {
                w.Write(reader.Contains(",") ? reader : "Microsoft.Xna.Framework.Content." + reader);
                w.Write(0);
            }
            Write7Bit(w, 0);
            Write7Bit(w, 1);
            data(w);
            w.Flush();
            byte[] bytes = stream.ToArray();
            BitConverter.GetBytes(bytes.Length).CopyTo(bytes, 6);
            return bytes;
        }

        public static void Write7Bit(BinaryWriter w, int value)
        {
            while (value >= 0x80) { w.Write((byte)(value | 0x80)); value >>= 7; }
            w.Write((byte)value);
        }

        /// <summary>A blank texture: half-transparent light grey (premultiplied), so layers stay visible.</summary>
        public static byte[] Texture(int width, int height)
        {
            return File(w =>
            {
                w.Write(0); w.Write(width); w.Write(height); w.Write(1);
                w.Write(width * height * 4);
                for (int i = 0; i < width * height; i++) w.Write(new byte[] { 100, 100, 100, 128 });
            }, "Texture2DReader");
        }
    }
}
