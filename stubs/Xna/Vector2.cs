// Stand-in for XNA 4.0: Microsoft.Xna.Framework.Vector2, only the members this project calls.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// This stub has no == or != operator and no Equals override, unlike XNA's Vector2, so Equals
    /// falls back to ValueType's field comparison.
    /// </summary>
    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(0, 0); } }
        public static Vector2 One { get { return new Vector2(1, 1); } }

        public static void Add(ref Vector2 a, ref Vector2 b, out Vector2 result) { result = a + b; }

        public static void Multiply(ref Vector2 v, float scale, out Vector2 result) { result = v * scale; }

        public static void Normalize(ref Vector2 v, out Vector2 result)
        {
            result = v * (1f / (float)Math.Sqrt(v.X * v.X + v.Y * v.Y));
        }

        public static void Transform(ref Vector2 position, ref Matrix m, out Vector2 result)
        {
            result = new Vector2(position.X * m.M11 + position.Y * m.M21 + m.M41, position.X * m.M12 + position.Y * m.M22 + m.M42);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 v, float s) { return new Vector2(v.X * s, v.Y * s); }

        public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
    }
}
