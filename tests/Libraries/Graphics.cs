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
            for (int i = 0; i < data.Length; i++) data[i] = Color.White;
            texture.SetData(data);
            return texture;
        }
    }

    [CollectionDefinition("graphics", DisableParallelization = true)]
    public class GraphicsCollection { }
}
