using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Zenvania.Solar.ParticleEffectEditor
{
    public class NamedTexture2DCollection : System.Collections.Generic.List<NamedTexture2D>
    {
        /// <summary>
        /// Uses texturename to find the texture
        /// </summary>
        /// <param name="name"></param>
        /// <param name="ignoreCase">if true searches texture name without case causing a performance hit</param>
        /// <param name="tex"></param>
        public void GetTextureByName(string name, bool ignoreCase, out Texture2D tex)
        {
            if (ignoreCase)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    // ToLower uses the current culture on both sides of the comparison.
                    if (this[i].TextureName.ToLower() == name.ToLower())
                    {
                        tex = this[i].Texture;
                        return;
                    }
                }

            }
            else
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].TextureName == name)
                    {
                        tex = this[i].Texture;
                        return;
                    }
                }
            }

            tex = null;
        }

        /// <summary>
        /// Always compares without case and returns the first match, so names differing only by
        /// case resolve to the earlier entry.
        /// </summary>
        public int GetIndexByName(string name)
        {
            // run through the list and find the texture with the name, returns -1 if the name is not in the collection
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].TextureName.ToLower() == name.ToLower())
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Removes the texture of name given from the collection. Returns the index of the removed texture
        /// </summary>
        /// <param name="name"></param>
        /// <returns>index of the item removed </returns>
        public int RemoveTextureByName(string name)
        {
            int index = GetIndexByName(name);
            if (index > -1)
            {
                // The texture is disposed before the entry is removed, so any other holder of the
                // same Texture2D is left with a disposed object.
                this[index].Texture.Dispose();
                this.RemoveAt(index);
            }
            // Returns -1 when no entry matches, and nothing is disposed in that case.
            return index;
        }
    }
}
