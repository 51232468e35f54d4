// Stand-in for XNA 4.0: Microsoft.Xna.Framework.Rectangle, only the members this project calls.
namespace Microsoft.Xna.Framework
{
    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    }
}
