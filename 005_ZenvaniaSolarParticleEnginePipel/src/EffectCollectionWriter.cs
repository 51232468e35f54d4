using System.Xml;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
namespace Zenvania.Solar.ParticleEngine.Pipeline
{
    /// <summary>
    /// Implements the <see cref="ContentTypeWriter"/> for the particle effect collection.
    /// </summary>
    public class EffectCollectionWriter : ContentTypeWriter<XmlDocument>
    {
        /// <summary>
        /// Saves the raw <see cref="XmlDocument"/>.
        /// </summary>
        /// <param name="output">The <see cref="ContentWriter"/> to save to.</param>
        /// <param name="value">The <see cref="XmlDocument"/> containing the data to save.</param>
        protected override void Write(ContentWriter output, XmlDocument value)
        {
            // The XML text goes straight onto the base stream, so the runtime reader must parse
            // raw XML from the stream.
            value.Save(output.BaseStream);
        }

        /// <summary>
        /// Returns the string representation of the type of the <see cref="ContentTypeReader"/>
        /// which is responsible for reading the data type produced by this <see cref="ContentTypeWriter"/>
        /// at runtime.
        /// </summary>
        /// <param name="targetPlatform">The <see cref="TargetPlatform"/> of what platform the type reader is to run
        /// on.</param>
        /// <returns>A type descriptor for the content type reader.</returns>
        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            // This must match the reader's namespace, type and assembly names exactly, or the
            // content fails to load at runtime when either side is renamed.
            return "Zenvania.Solar.ParticleEngine.Data.EmitterCollectionReader, Zenvania.Solar.ParticleEngine";
        }
    }
}
