using Microsoft.Xna.Framework.Graphics;

namespace Zenvania.Solar.ParticleEffectEditor
{
    /// <summary>
    /// Pairs a loaded texture with the name used to look it up and the file it came from.
    /// </summary>
    public class NamedTexture2D
    {
        /// <summary>
        /// The texture
        /// </summary>
        public Texture2D Texture { get; set; }
        /// <summary>
        /// The name of the texture
        /// </summary>
        public string TextureName { get; set; }
        /// <summary>
        /// The source file path
        /// </summary>
        public string TextureSourcePath { get; set; }


        /// <summary>
        /// Name and path default to empty strings rather than null, because the collection's
        /// lookups call ToLower on TextureName.
        /// </summary>
        public NamedTexture2D()
        {
            this.TextureName = "";
            this.Texture = null;
            this.TextureSourcePath = "";
        }

        public NamedTexture2D(string name, string sourcePath, Texture2D tex)
        {
            this.TextureName = name;
            this.Texture = tex;
            this.TextureSourcePath = sourcePath;
        }
    }
}
