// Stand-in (see Math.cs): a graphics device and sprite batch that draw nothing; textures keep
// their pixels.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum GraphicsProfile { Reach }
    public enum SurfaceFormat { Color }
    public enum DepthFormat { Depth24 }
    public enum PresentInterval { Immediate }
    public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 2 }

    public class BlendState { public static readonly BlendState NonPremultiplied = new BlendState(); }

    public class GraphicsAdapter
    {
        public static GraphicsAdapter DefaultAdapter { get; } = new GraphicsAdapter();
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; }
        public DepthFormat DepthStencilFormat { get; set; }
        public IntPtr DeviceWindowHandle { get; set; }
        public PresentInterval PresentationInterval { get; set; }
        public bool IsFullScreen { get; set; }
        public PresentationParameters Clone() { return (PresentationParameters)MemberwiseClone(); }
    }

    public struct Viewport
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class GraphicsDevice : IDisposable
    {
        public GraphicsDevice(GraphicsAdapter adapter, GraphicsProfile graphicsProfile, PresentationParameters presentationParameters)
        {
            Viewport = new Viewport { Width = presentationParameters.BackBufferWidth, Height = presentationParameters.BackBufferHeight };
            PresentationParameters = presentationParameters.Clone();
        }

        public Viewport Viewport { get; set; }
        public PresentationParameters PresentationParameters { get; private set; }
        public void Reset(PresentationParameters presentationParameters) { PresentationParameters = presentationParameters.Clone(); }
        /// <summary>
        /// Nothing is drawn or cleared, whereas MonoGame clears the back buffer to the colour.
        /// </summary>
        public void Clear(Color color) { }
        public void Dispose() { }
    }

    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
        event EventHandler<EventArgs> DeviceCreated;
        event EventHandler<EventArgs> DeviceDisposing;
        event EventHandler<EventArgs> DeviceReset;
        event EventHandler<EventArgs> DeviceResetting;
    }

    public abstract class GraphicsResource
    {
        public GraphicsDevice GraphicsDevice { get; protected set; }
    }

    public class Texture2D : GraphicsResource
    {
        readonly Color[] pixels;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
            pixels = new Color[width * height];
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public void SetData<T>(T[] data) where T : struct
        {
            // Only Color data works, because the elements are copied into a Color array. MonoGame
            // accepts any struct type whose size matches the surface format.
            Array.Copy(data, pixels, pixels.Length);
        }

        public void GetData<T>(int level, Rectangle? rect, T[] data, int startIndex, int elementCount) where T : struct
        {
            Rectangle r = rect ?? new Rectangle(0, 0, Width, Height);
            // The level argument is ignored, and data must be a Color array. Pixels are read row
            // by row across the rectangle, so elementCount should not exceed its width times its
            // height.
            Color[] target = (Color[])(object)data;
            for (int i = 0; i < elementCount; i++)
                target[startIndex + i] = pixels[(r.Y + i / r.Width) * Width + r.X + i % r.Width];
        }
    }

    public class SpriteBatch : GraphicsResource
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) { GraphicsDevice = graphicsDevice; }

        /// <summary>
        /// Begin, Draw and End do nothing and do not check their order, whereas MonoGame throws
        /// when Draw is called without a preceding Begin.
        /// </summary>
        public void Begin(BlendState blendState = null, Matrix? transformMatrix = null) { }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color) { }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth) { }
        public void Draw(Texture2D texture, Vector2 position, Color color) { }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }
        public void End() { }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect { }
}

namespace Microsoft.Xna.Framework.Media
{
    public class Song { }
}
