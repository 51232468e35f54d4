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
    }
}
