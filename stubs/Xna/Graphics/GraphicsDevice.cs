// Stand-in for XNA 4.0: the graphics device and its settings, only the members this project calls.
// The device is plain: it keeps what it is given and draws nothing.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Clear and Present do nothing, Reset raises no DeviceResetting or DeviceReset event as XNA's
    /// device does, and drawing only records vertices.
    /// </summary>
    public enum GraphicsProfile { Reach, HiDef }
    public enum SurfaceFormat { Color }
    public enum DepthFormat { None, Depth16, Depth24, Depth24Stencil8 }
    public enum PresentInterval { Default, One, Two, Immediate }
    public enum PrimitiveType { TriangleList, LineList }

    public class GraphicsAdapter
    {
        static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();

        public static GraphicsAdapter DefaultAdapter { get { return defaultAdapter; } }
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
    }

    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
        event EventHandler<EventArgs> DeviceCreated;
        event EventHandler<EventArgs> DeviceDisposing;
        event EventHandler<EventArgs> DeviceReset;
        event EventHandler<EventArgs> DeviceResetting;
    }

    public class GraphicsDevice : IDisposable
    {
        VertexBuffer vertexBuffer;

        public GraphicsDevice(GraphicsAdapter adapter, GraphicsProfile graphicsProfile, PresentationParameters presentationParameters)
        {
            BlendState = BlendState.Opaque;
            Reset(presentationParameters);
        }

        public PresentationParameters PresentationParameters { get; private set; }
        public Viewport Viewport { get; set; }
        public BlendState BlendState { get; set; }

        public void Reset(PresentationParameters presentationParameters)
        {
            PresentationParameters = presentationParameters;
            Viewport = new Viewport(0, 0, presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight);
        }

        public void Clear(Color color) { }

        public void SetVertexBuffer(VertexBuffer vertexBuffer) { this.vertexBuffer = vertexBuffer; }

        /// <summary>
        /// The stand-in's own record, which XNA does not have: a copy of the vertices the last draw
        /// call was given.
        /// </summary>
        public Array DrawnVertices { get; private set; }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
            Record(vertexBuffer.Vertices, startVertex, primitiveType, primitiveCount);
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
            Record(vertexData, vertexOffset, primitiveType, primitiveCount);
        }

        /// <summary>
        /// Copies primitiveCount times 2 vertices for a line list, or 3 for a triangle list,
        /// starting at start, into an array of the source's element type. For example, 2 triangles
        /// from offset 3 copy vertices 3 through 8.
        /// </summary>
        void Record(Array vertices, int start, PrimitiveType primitiveType, int primitiveCount)
        {
            int count = primitiveCount * (primitiveType == PrimitiveType.LineList ? 2 : 3);
            DrawnVertices = Array.CreateInstance(vertices.GetType().GetElementType(), count);
            Array.Copy(vertices, start, DrawnVertices, 0, count);
        }

        public void Present(Rectangle? sourceRectangle, Rectangle? destinationRectangle, IntPtr overrideWindowHandle) { }

        public void Dispose() { }
    }
}
