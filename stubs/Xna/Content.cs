// Stand-in (see Math.cs): reads the placeholder .xnb files (MonoGame 3.8 DesktopGL, uncompressed).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class ContentReader : BinaryReader
    {
        internal ContentReader(Stream stream) : base(stream) { }

        internal int Read7BitInt() { return Read7BitEncodedInt(); }
    }

    public abstract class ContentTypeReader<T>
    {
        protected abstract T Read(ContentReader input, T existingInstance);

        internal object ReadObject(ContentReader input) { return Read(input, default(T)); }
    }

    public class ContentManager
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();
        readonly IServiceProvider services;

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            services = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        /// <summary>Each asset is read once; later loads of the same name give the same object.</summary>
        public virtual T Load<T>(string assetName)
        {
            object asset;
            if (!loaded.TryGetValue(assetName, out asset))
            {
                try
                {
                    using (var reader = new ContentReader(File.OpenRead(Path.Combine(RootDirectory, assetName + ".xnb"))))
                        asset = ReadAsset(reader);
                }
                catch (Exception e)
                {
                    throw new ContentLoadException("The content file '" + assetName + "' was not found or could not be read.", e);
                }
                loaded[assetName] = asset;
            }
            return (T)asset;
        }

        object ReadAsset(ContentReader reader)
        {
            if (new string(reader.ReadChars(3)) != "XNB") throw new InvalidDataException("not an XNB file");
            // The platform, version and flag bytes are skipped without checks, so compressed
            // content is misread. MonoGame rejects an unknown version and decompresses compressed
            // files.
            reader.ReadBytes(3);
            reader.ReadInt32();
            var readers = new string[reader.Read7BitInt()];
            for (int i = 0; i < readers.Length; i++)
            {
                readers[i] = reader.ReadString();
                reader.ReadInt32();
            }
            reader.Read7BitInt();
            string name = readers[reader.Read7BitInt() - 1];
            if (name.StartsWith("Microsoft.Xna.Framework.Content.Texture2DReader"))
                return ReadTexture(reader);
            // Any other reader is looked up by its full type name and must derive from
            // ContentTypeReader<T>, whose ReadObject is invoked here. Shared resources that follow
            // the main object are never read, unlike in MonoGame.
            object typeReader = Activator.CreateInstance(Type.GetType(name, true), true);
            return typeReader.GetType().GetMethod("ReadObject", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(typeReader, new object[] { reader });
        }

        Texture2D ReadTexture(ContentReader reader)
        {
            reader.ReadInt32();
            int width = reader.ReadInt32(), height = reader.ReadInt32();
            reader.ReadInt32();
            byte[] data = reader.ReadBytes(reader.ReadInt32());
            var pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = new Color(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
            var service = (IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService));
            var texture = new Texture2D(service == null ? null : service.GraphicsDevice, width, height);
            texture.SetData(pixels);
            return texture;
        }
    }
}
