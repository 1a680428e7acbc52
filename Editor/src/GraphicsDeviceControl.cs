using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    /// <summary>
    /// A control that draws with the GraphicsDevice shared through GraphicsDeviceService.
    /// Initialize runs once, when the control is created; Draw runs on every paint, with the
    /// viewport set to the control's client size.
    /// </summary>
    public abstract class GraphicsDeviceControl : Control
    {
        GraphicsDeviceService graphicsDeviceService;
        ServiceContainer services = new ServiceContainer();

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceService.GraphicsDevice; }
        }

        /// <summary>
        /// Holds the IGraphicsDeviceService, so a ContentManager made from it can load textures.
        /// </summary>
        public ServiceContainer Services
        {
            get { return services; }
        }

        protected override void OnCreateControl()
        {
            if (!DesignMode)
            {
                graphicsDeviceService = GraphicsDeviceService.AddRef(Handle, ClientSize.Width, ClientSize.Height);
                services.AddService<IGraphicsDeviceService>(graphicsDeviceService);
                Initialize();
            }
            base.OnCreateControl();
        }

        protected override void Dispose(bool disposing)
        {
            if (graphicsDeviceService != null)
            {
                graphicsDeviceService.Release(disposing);
                graphicsDeviceService = null;
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (graphicsDeviceService == null)
                return;
            graphicsDeviceService.ResetDevice(ClientSize.Width, ClientSize.Height);
            GraphicsDevice.Viewport = new Viewport { Width = ClientSize.Width, Height = ClientSize.Height };
            Draw();
        }

        /// <summary>
        /// The device paints the whole control, so the background is not cleared first.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected abstract void Initialize();

        protected abstract void Draw();
    }
}
