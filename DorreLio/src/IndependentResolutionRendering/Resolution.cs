using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IndependentResolutionRendering
{
    /// <summary>
    /// The game draws at a fixed virtual size; this scales it to the window, keeping its aspect
    /// ratio and centring it between black bars.
    /// </summary>
    static class Resolution
    {
        static GraphicsDeviceManager graphics;
        static int virtualWidth = 1024, virtualHeight = 768;

        public static void Init(GraphicsDeviceManager deviceManager)
        {
            graphics = deviceManager;
        }

        public static void SetVirtualResolution(int width, int height)
        {
            virtualWidth = width;
            virtualHeight = height;
        }

        /// <summary>
        /// Sizes the window (or the screen mode when fullscreen) and applies it.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            graphics.PreferredBackBufferWidth = width;
            graphics.PreferredBackBufferHeight = height;
            graphics.IsFullScreen = fullscreen;
            graphics.ApplyChanges();
        }

        /// <summary>
        /// Clears the whole back buffer, so the bars beside the virtual screen are black.
        /// </summary>
        public static void BeginDraw()
        {
            PresentationParameters pp = graphics.GraphicsDevice.PresentationParameters;
            graphics.GraphicsDevice.Viewport = new Viewport(0, 0, pp.BackBufferWidth, pp.BackBufferHeight);
            graphics.GraphicsDevice.Clear(Color.Black);
        }

        /// <summary>
        /// Virtual coordinates to back buffer coordinates.
        /// </summary>
        public static Matrix getTransformationMatrix()
        {
            PresentationParameters pp = graphics.GraphicsDevice.PresentationParameters;
            float scale = System.Math.Min((float)pp.BackBufferWidth / virtualWidth, (float)pp.BackBufferHeight / virtualHeight);
            return Matrix.CreateScale(scale, scale, 1) *
                Matrix.CreateTranslation((pp.BackBufferWidth - virtualWidth * scale) / 2, (pp.BackBufferHeight - virtualHeight * scale) / 2, 0);
        }
    }
}
