using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEffectEditor;

namespace WinFormsGraphicsDevice
{
    // A control that draws with the graphics device that every such control shares through
    // GraphicsDeviceService. Derived controls set themselves up in Initialize and draw in Draw.
    abstract class GraphicsDeviceControl : Control
    {
        GraphicsDeviceService graphicsDeviceService;
        readonly ServiceContainer services = new ServiceContainer();

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceService.GraphicsDevice; }
        }

        /// <summary>
        /// Holds the device as IGraphicsDeviceService, for a ContentManager.
        /// </summary>
        public ServiceContainer Services
        {
            get { return services; }
        }

        protected override void OnCreateControl()
        {
            // The designer gets no device.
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

            // The shared back buffer grows to the largest control; each control draws into its own
            // part of it.
            PresentationParameters backBuffer = GraphicsDevice.PresentationParameters;
            if (ClientSize.Width > backBuffer.BackBufferWidth || ClientSize.Height > backBuffer.BackBufferHeight)
                graphicsDeviceService.ResetDevice(ClientSize.Width, ClientSize.Height);
            GraphicsDevice.Viewport = new Viewport(0, 0, ClientSize.Width, ClientSize.Height);

            Draw();

            GraphicsDevice.Present(new Rectangle(0, 0, ClientSize.Width, ClientSize.Height), null, Handle);
        }

        // The device paints the whole control; a background painted first would only flicker.
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected abstract void Initialize();

        protected abstract void Draw();
    }
}
