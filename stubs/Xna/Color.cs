// Stand-in for XNA 4.0: Microsoft.Xna.Framework.Color, only the members this project calls.
using System;
using System.ComponentModel;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Each channel is its own byte property rather than part of XNA's single packed value, and
    /// this stub has no == or != operator, which XNA's Color has.
    /// </summary>
    [TypeConverter(typeof(Design.ColorConverter))]
    public struct Color
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        public Color(int r, int g, int b, int a) : this()
        {
            R = Clamp(r); G = Clamp(g); B = Clamp(b); A = Clamp(a);
        }

        static byte Clamp(int value) { return (byte)Math.Max(0, Math.Min(255, value)); }

        public Vector4 ToVector4() { return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f); }

        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0, 255); } }
        public static Color Orange { get { return new Color(255, 165, 0, 255); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237, 255); } }
        public static Color Lime { get { return new Color(0, 255, 0, 255); } }
        public static Color Magenta { get { return new Color(255, 0, 255, 255); } }

        public override string ToString() { return "{R:" + R + " G:" + G + " B:" + B + " A:" + A + "}"; }
    }
}
