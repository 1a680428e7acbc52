/*
 * Gives tests one lazily created graphics device and two helpers. Blank makes a solid white
 * texture. Drawn renders a callback into an offscreen target, then measures the pixels it touched.
 * When Drawn returns, the device is drawing to the back buffer again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One MonoGame device for the whole test run (MonoGame keeps one window a process).
    /// Needs a display: the README runs the tests under xvfb-run.
    /// </summary>
    public static class Graphics
    {
        static Game game;

        public static GraphicsDevice Device
        {
            get
            {
                // Created on first use. The Game is never run, so the device is made by calling
                // CreateDevice through the interface.
                if (game == null)
                {
                    game = new Game();
                    var manager = new GraphicsDeviceManager(game);
                    ((IGraphicsDeviceManager)manager).CreateDevice();
                }
                return game.GraphicsDevice;
            }
        }

        public static Texture2D Blank(int width, int height)
        {
            var texture = new Texture2D(Device, width, height);
            var data = new Color[width * height];
            // Every pixel is opaque white, so a tint passed at draw time comes through unchanged.
            for (int i = 0; i < data.Length; i++) data[i] = Color.White;
            texture.SetData(data);
            return texture;
        }

        /// <summary>Draws into a blank 256x256 target and returns the box around what was drawn.</summary>
        public static Rectangle Drawn(System.Action<SpriteBatch> draw)
        {
            var target = new RenderTarget2D(Device, 256, 256);
            Device.SetRenderTarget(target);
            // Cleared to transparent, so any pixel with nonzero alpha was drawn by the callback.
            Device.Clear(Color.Transparent);
            var batch = new SpriteBatch(Device);
            batch.Begin();
            draw(batch);
            batch.End();
            Device.SetRenderTarget(null);
            var data = new Color[256 * 256];
            target.GetData(data);
            // The starting bounds are inverted so the first drawn pixel sets them. A pixel at
            // index 513 is x 1, y 2.
            int left = 256, top = 256, right = -1, bottom = -1;
            for (int i = 0; i < data.Length; i++)
                if (data[i].A != 0)
                {
                    left = System.Math.Min(left, i % 256); right = System.Math.Max(right, i % 256);
                    top = System.Math.Min(top, i / 256); bottom = System.Math.Max(bottom, i / 256);
                }
            target.Dispose();
            // right stays at -1 when nothing was drawn, which gives Rectangle.Empty. Otherwise the
            // box is inclusive, so a single pixel at (5, 7) gives a 1x1 rectangle at 5, 7.
            return right < 0 ? Rectangle.Empty : new Rectangle(left, top, right - left + 1, bottom - top + 1);
        }
    }

    /// <summary>
    /// Tests in this collection run one at a time, since they share one device and its render
    /// target.
    /// </summary>
    [CollectionDefinition("graphics", DisableParallelization = true)]
    public class GraphicsCollection { }
}
