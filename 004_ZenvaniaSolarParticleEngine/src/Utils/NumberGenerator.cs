using System;
using Microsoft.Xna.Framework;

namespace Zenvania.Solar.ParticleEngine.Utils
{
    /// <summary>
    /// The random numbers emitters and particles are made from.
    /// </summary>
    public static class NumberGenerator
    {
        static readonly Random _random = new Random();

        /// <summary>
        /// A float from min up to max.
        /// </summary>
        public static void GenerateRandomFloat(float min, float max, out float result)
        {
            result = min + (float)_random.NextDouble() * (max - min);
        }

        /// <summary>
        /// An integer from min up to, but not including, max.
        /// </summary>
        public static void GenerateRandomInteger(int min, int max, out int result)
        {
            result = _random.Next(min, max);
        }

        /// <summary>
        /// Each component between the same components of min and max.
        /// </summary>
        public static void GenerateRandomVector2(Vector2 min, Vector2 max, out Vector2 result)
        {
            float x, y;
            GenerateRandomFloat(min.X, max.X, out x);
            GenerateRandomFloat(min.Y, max.Y, out y);
            result = new Vector2(x, y);
        }
    }
}
