// Stand-in for XNA 4.0: textures, only the members this project calls. A texture keeps its size.
using System;
using System.Drawing;
using System.IO;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class Texture : IDisposable
    {
        public void Dispose() { }
    }

    public class Texture2D : Texture
    {
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Reads the image's size with System.Drawing.
        /// </summary>
        public static Texture2D FromStream(GraphicsDevice graphicsDevice, Stream stream)
        {
            using (var image = Image.FromStream(stream))
                return new Texture2D(graphicsDevice, image.Width, image.Height);
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }
}
