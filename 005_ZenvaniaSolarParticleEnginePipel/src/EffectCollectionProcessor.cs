using System.Xml;
using Microsoft.Xna.Framework.Content.Pipeline;
namespace Zenvania.Solar.ParticleEngine.Pipeline
{
    /// <summary>
    /// Implements the <see cref="ContentProcessor"/> class for the entire particle effect collection.
    /// </summary>
    public class EffectCollectionProcessor : ContentProcessor<XmlDocument, XmlDocument>
    {
        /// <summary>
        /// The document passes through untouched, so processor output matches the imported XML
        /// exactly.
        /// </summary>
        public override XmlDocument Process(XmlDocument input, ContentProcessorContext context)
        {
            // This returns the same instance it received, not a copy.
            return input;
        }
    }
}
