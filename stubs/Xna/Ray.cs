// Stand-in for XNA 4.0: Ray and Plane, only the members this project calls.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The points p with Dot(Normal, p) + D == 0.
    /// </summary>
    public struct Plane
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d) { Normal = normal; D = d; }
    }

    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction) { Position = position; Direction = direction; }

        /// <summary>
        /// How far along Direction the ray meets the plane; null when it runs parallel or points away.
        /// </summary>
        public float? Intersects(Plane plane)
        {
            float facing = Vector3.Dot(plane.Normal, Direction);
            if (Math.Abs(facing) < 1e-6f)
                return null;
            float distance = -(Vector3.Dot(plane.Normal, Position) + plane.D) / facing;
            return distance < 0 ? (float?)null : distance;
        }
    }
}
