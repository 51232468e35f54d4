// Stand-in for XNA 4.0: Microsoft.Xna.Framework.Vector4, only the members this project calls.
namespace Microsoft.Xna.Framework
{
    public struct Vector4
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
    }
}
