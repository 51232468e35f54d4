// Stand-in for XNA 4.0: Microsoft.Xna.Framework.MathHelper, only the members this project calls.
using System;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public static float ToRadians(float degrees) { return degrees * (float)(Math.PI / 180.0); }
    }
}
