using Microsoft.Xna.Framework.Graphics;
using System;

namespace WinFormsGraphicsDevice
{
    // Helper class responsible for creating and managing the GraphicsDevice.
    // All GraphicsDeviceControl instances share the same GraphicsDeviceService,
    // so even though there can be many controls, there will only ever be a single
    // underlying GraphicsDevice. This implements the standard IGraphicsDeviceService
    // interface, which provides notification events for when the device is reset
    // or disposed.
    internal class GraphicsDeviceService : IGraphicsDeviceService
    {
        // Singleton device service instance.
        static GraphicsDeviceService singletonInstance;

        // Keep track of how many controls are sharing the singletonInstance.
        static int referenceCount;

        /// <summary>
        /// Set to null once the last reference is released.
        /// </summary>
        GraphicsDevice graphicsDevice;
        PresentationParameters parameters;

        #region Constructor Destructor


        /// <summary>
        /// Private, so instances only come from AddRef.
        /// </summary>
        private GraphicsDeviceService(IntPtr windowHandle,
                                      int width, int height)
        {
            parameters = new PresentationParameters();

            // Width and height are raised to at least 1, so a control with zero size still gets a
            // usable back buffer.
            parameters.BackBufferWidth = Math.Max(width, 1);
            parameters.BackBufferHeight = Math.Max(height, 1);
            parameters.BackBufferFormat = SurfaceFormat.Color;
            parameters.DepthStencilFormat = DepthFormat.Depth24;
            parameters.DeviceWindowHandle = windowHandle;
            // Immediate presents without waiting for vertical sync.
            parameters.PresentationInterval = PresentInterval.Immediate;
            parameters.IsFullScreen = false;

            graphicsDevice = new GraphicsDevice(GraphicsAdapter.DefaultAdapter,
                                                GraphicsProfile.HiDef,
                                                parameters);
        }
        #endregion

        /// <summary>
        /// Gets a reference to the singleton instance.
        /// </summary>
        public static GraphicsDeviceService AddRef(IntPtr windowHandle,
                                                   int width, int height)
        {
            // Increment the "how many controls sharing the device" reference count.
            if (System.Threading.Interlocked.Increment(ref referenceCount) == 1)
            {
                // If this is the first control to start using the
                // device, we must create the singleton instance.
                singletonInstance = new GraphicsDeviceService(windowHandle,
                                                              width, height);
            }

            // Later callers get the existing instance. Their handle, width and height are ignored.
            return singletonInstance;
        }


        /// <summary>
        /// Releases a reference to the singleton instance.
        /// </summary>
        public void Release(bool disposing)
        {
            // Decrement the "how many controls sharing the device" reference count.
            if (System.Threading.Interlocked.Decrement(ref referenceCount) == 0)
            {
                // If this is the last control to finish using the
                // device, we should dispose the singleton instance.
                if (disposing)
                {
                    // Raised before Dispose, so listeners can free device resources while the
                    // device still exists.
                    if (DeviceDisposing != null)
                        DeviceDisposing(this, EventArgs.Empty);

                    graphicsDevice.Dispose();
                }

                // The device reference is dropped even when disposing is false, in which case it
                // is not disposed.
                graphicsDevice = null;
            }
        }

        /// <summary>
        /// Resets the graphics device to whatever is the appropriate
        /// size for the specified control.
        /// </summary>
        public void ResetDevice(int width, int height)
        {
            // Raised before the reset, so listeners can release resources tied to the current back
            // buffer.
            if (DeviceResetting != null)
                DeviceResetting(this, EventArgs.Empty);

            // The back buffer only ever grows, so one buffer can serve every control. For example,
            // an 800×600 buffer asked for 640×720 becomes 800×720.
            parameters.BackBufferWidth = Math.Max(
                parameters.BackBufferWidth, width);
            parameters.BackBufferHeight = Math.Max(
                parameters.BackBufferHeight, height);

            graphicsDevice.Reset(parameters);

            // Raised after the reset, so listeners can recreate what they released.
            if (DeviceReset != null)
                DeviceReset(this, EventArgs.Empty);
        }


        /// <summary>
        /// Gets the current graphics device.
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
        }


        /// <summary>
        /// Event fired after the graphics device is created.
        /// </summary>
        public event EventHandler<EventArgs> DeviceCreated;


        /// <summary>
        /// Event fired when the graphics device is about to be disposed.
        /// </summary>
        public event EventHandler<EventArgs> DeviceDisposing;


        /// <summary>
        /// Event fired when the graphics device has been reset.
        /// </summary>
        public event EventHandler<EventArgs> DeviceReset;


        /// <summary>
        /// Event fired when the graphics device is just about to be reset.
        /// </summary>
        public event EventHandler<EventArgs> DeviceResetting;
    }
}
