// Stand-in for XNA 4.0: vertex and index buffers and VertexPositionColor, only the members this
// project calls. A vertex buffer keeps the vertices it is given.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum BufferUsage { None, WriteOnly }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color) { Position = position; Color = color; }
    }

    public class VertexBuffer : IDisposable
    {
        internal readonly Array Vertices;

        public VertexBuffer(GraphicsDevice graphicsDevice, Type vertexType, int vertexCount, BufferUsage usage)
        {
            Vertices = Array.CreateInstance(vertexType, vertexCount);
        }

        public void SetData<T>(T[] data) where T : struct { SetData(data, 0, data.Length); }

        public void SetData<T>(T[] data, int startIndex, int elementCount) where T : struct
        {
            Array.Copy(data, startIndex, Vertices, 0, elementCount);
        }

        public void Dispose() { }
    }

    public class DynamicVertexBuffer : VertexBuffer
    {
        public DynamicVertexBuffer(GraphicsDevice graphicsDevice, Type vertexType, int vertexCount, BufferUsage usage)
            : base(graphicsDevice, vertexType, vertexCount, usage) { }

        // A device that draws nothing never loses what its buffers hold.
        public bool IsContentLost { get { return false; } }
    }

    public class IndexBuffer
    {
    }
}
