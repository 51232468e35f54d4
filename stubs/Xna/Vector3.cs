// Stand-in for XNA 4.0: Microsoft.Xna.Framework.Vector3, only the members this project calls.
using System;
using System.ComponentModel;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The array Transform checks nothing. A destination shorter than the source throws
    /// IndexOutOfRangeException only after the earlier elements are written, where XNA throws
    /// ArgumentException before writing anything.
    /// </summary>
    [TypeConverter(typeof(Design.Vector3Converter))]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(Vector2 value, float z) { X = value.X; Y = value.Y; Z = z; }

        public static Vector3 Zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 Up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 UnitX { get { return new Vector3(1, 0, 0); } }
        public static Vector3 UnitY { get { return new Vector3(0, 1, 0); } }
        public static Vector3 UnitZ { get { return new Vector3(0, 0, 1); } }
        public static Vector3 Right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 Forward { get { return new Vector3(0, 0, -1); } }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

        public float Length() { return (float)Math.Sqrt(Dot(this, this)); }

        public void Normalize() { this = this / Length(); }

        public static Vector3 Normalize(Vector3 v) { v.Normalize(); return v; }

        public static void Transform(ref Vector3 position, ref Matrix m, out Vector3 result)
        {
            result = new Vector3(
                position.X * m.M11 + position.Y * m.M21 + position.Z * m.M31 + m.M41,
                position.X * m.M12 + position.Y * m.M22 + position.Z * m.M32 + m.M42,
                position.X * m.M13 + position.Y * m.M23 + position.Z * m.M33 + m.M43);
        }

        public static void Transform(Vector3[] sourceArray, ref Matrix matrix, Vector3[] destinationArray)
        {
            for (int i = 0; i < sourceArray.Length; i++)
                Transform(ref sourceArray[i], ref matrix, out destinationArray[i]);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 v) { return new Vector3(-v.X, -v.Y, -v.Z); }
        public static Vector3 operator *(Vector3 v, float s) { return new Vector3(v.X * s, v.Y * s, v.Z * s); }
        public static Vector3 operator /(Vector3 v, float s) { return new Vector3(v.X / s, v.Y / s, v.Z / s); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public bool Equals(Vector3 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector3 && this == (Vector3)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() * 7 ^ Z.GetHashCode() * 13; }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + "}"; }
    }
}
