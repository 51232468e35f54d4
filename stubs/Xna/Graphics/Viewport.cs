// Stand-in for XNA 4.0: Microsoft.Xna.Framework.Graphics.Viewport, only the members this project calls.
namespace Microsoft.Xna.Framework.Graphics
{
    public struct Viewport
    {
        public Viewport(int x, int y, int width, int height) : this()
        {
            X = x; Y = y; Width = width; Height = height; MaxDepth = 1;
        }

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinDepth { get; set; }
        public float MaxDepth { get; set; }

        public float AspectRatio { get { return Height == 0 ? 0 : (float)Width / Height; } }

        /// <summary>
        /// The world point that source (pixels, and depth from MinDepth to MaxDepth) was projected from.
        /// </summary>
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix inverse = Matrix.Invert(world * view * projection);
            Vector3 clip = new Vector3((source.X - X) / Width * 2 - 1, 1 - (source.Y - Y) / Height * 2, (source.Z - MinDepth) / (MaxDepth - MinDepth));
            Vector3 result;
            Vector3.Transform(ref clip, ref inverse, out result);
            return result / (clip.X * inverse.M14 + clip.Y * inverse.M24 + clip.Z * inverse.M34 + inverse.M44);
        }
    }
}
