// Stand-in for XNA 4.0: Microsoft.Xna.Framework.MathHelper, only the members this project calls.
using System;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float TwoPi = (float)(Math.PI * 2);

        public static float Max(float value1, float value2) { return Math.Max(value1, value2); }

        public static float ToRadians(float degrees) { return degrees * (float)(Math.PI / 180.0); }
    }
}
