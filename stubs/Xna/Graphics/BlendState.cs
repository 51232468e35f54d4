// Stand-in for XNA 4.0: BlendState and its enums, only the members this project calls. Effect
// files store Blend and BlendFunction values by these names.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Opaque is built anew on every read, not XNA's one shared instance. A bare new BlendState has
    /// destinations One and BlendFactor zero, where XNA gives Zero and White.
    /// </summary>
    public enum Blend
    {
        One, Zero, SourceColor, InverseSourceColor, SourceAlpha, InverseSourceAlpha, DestinationColor,
        InverseDestinationColor, DestinationAlpha, InverseDestinationAlpha, BlendFactor, InverseBlendFactor,
        SourceAlphaSaturation
    }

    public enum BlendFunction { Add, Subtract, ReverseSubtract, Min, Max }

    public class BlendState
    {
        public static BlendState Opaque
        {
            get
            {
                return new BlendState
                {
                    ColorSourceBlend = Blend.One, AlphaSourceBlend = Blend.One,
                    ColorDestinationBlend = Blend.Zero, AlphaDestinationBlend = Blend.Zero, BlendFactor = Color.White
                };
            }
        }

        public Blend ColorSourceBlend { get; set; }
        public Blend ColorDestinationBlend { get; set; }
        public BlendFunction ColorBlendFunction { get; set; }
        public Blend AlphaSourceBlend { get; set; }
        public Blend AlphaDestinationBlend { get; set; }
        public BlendFunction AlphaBlendFunction { get; set; }
        public Color BlendFactor { get; set; }
    }
}
