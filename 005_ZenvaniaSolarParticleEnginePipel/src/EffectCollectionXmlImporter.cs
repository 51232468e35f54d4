using System.Xml;
using Microsoft.Xna.Framework.Content.Pipeline;
namespace Zenvania.Solar.ParticleEngine.Pipeline
{
    /// <summary>
    /// Implements the <see cref="ContentImporter"/> class for a particle effect collection.
    /// </summary>
    public class EffectCollectionXmlImporter : ContentImporter<XmlDocument>
    {
        /// <summary>
        /// Imports the specified file as an <see cref="XmlDocument"/>.
        /// </summary>
        /// <param name="filename">The path and name of the file to import.</param>
        /// <param name="context">The <see cref="ContentImporterContext"/> to use a context during import.</param>
        public override XmlDocument Import(string filename, ContentImporterContext context)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources the file references, such as DTDs, are not
            // fetched while loading.
            doc.XmlResolver = null;

            // A missing file or malformed XML throws here and fails the import.
            doc.Load(filename);

            return doc;
        }
    }
}
