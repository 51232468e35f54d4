// Stand-in for XNA 4.0: Microsoft.Xna.Framework.Vector2, only the members this project calls.
namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }
    }
}
