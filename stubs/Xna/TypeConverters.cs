// Stand-in for XNA 4.0: the type converters that let a property grid edit Vector3 ("X, Y, Z") and
// Color ("R, G, B, A") as text, the numbers written in the invariant culture.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Microsoft.Xna.Framework.Design
{
    /// <summary>
    /// The culture argument is ignored: text is always split on commas. XNA's converters split and
    /// join with the given culture's list separator.
    /// </summary>
    public abstract class MathTypeConverter : TypeConverter
    {
        protected abstract float[] ToComponents(object value);
        protected abstract object FromComponents(float[] components);

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            return FromComponents(text.Split(',').Select(part => float.Parse(part, CultureInfo.InvariantCulture)).ToArray());
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);
            return string.Join(", ", ToComponents(value).Select(c => c.ToString(CultureInfo.InvariantCulture)));
        }
    }

    public class Vector3Converter : MathTypeConverter
    {
        protected override float[] ToComponents(object value)
        {
            Vector3 v = (Vector3)value;
            return new[] { v.X, v.Y, v.Z };
        }

        protected override object FromComponents(float[] c) { return new Vector3(c[0], c[1], c[2]); }
    }

    public class ColorConverter : MathTypeConverter
    {
        protected override float[] ToComponents(object value)
        {
            Color c = (Color)value;
            return new float[] { c.R, c.G, c.B, c.A };
        }

        protected override object FromComponents(float[] c) { return new Color((int)c[0], (int)c[1], (int)c[2], (int)c[3]); }
    }
}
