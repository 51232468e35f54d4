// Stand-in for XNA 4.0: SpriteBatch, only the members this project calls. It draws nothing.
namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) { }

        public void Begin() { }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color) { }

        public void End() { }
    }
}
