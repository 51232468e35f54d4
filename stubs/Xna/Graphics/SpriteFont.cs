// Stand-in for XNA 4.0: SpriteFont, loaded from its font description and drawing nothing.
namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteFont
    {
    }
}
