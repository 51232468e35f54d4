// Stand-in for XNA 4.0's content pipeline: the base classes a pipeline plug-in derives from, only
// the members this project calls. stubs/XnaContentBuild plays the content build host.
using System.IO;
using System.Text;

namespace Microsoft.Xna.Framework.Content.Pipeline
{
    public enum TargetPlatform { Windows, Xbox360, WindowsPhone }

    public abstract class ContentImporterContext { }

    public abstract class ContentProcessorContext { }

    public abstract class ContentImporter<T>
    {
        public abstract T Import(string filename, ContentImporterContext context);
    }

    public abstract class ContentProcessor<TInput, TOutput>
    {
        public abstract TOutput Process(TInput input, ContentProcessorContext context);
    }
}

namespace Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler
{
    public sealed class ContentWriter : BinaryWriter
    {
        public ContentWriter(Stream output) : base(output, Encoding.UTF8) { }
    }

    public abstract class ContentTypeWriter<T>
    {
        protected internal abstract void Write(ContentWriter output, T value);

        public abstract string GetRuntimeReader(TargetPlatform targetPlatform);
    }
}
