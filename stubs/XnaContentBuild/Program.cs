// Stand-in for XNA Game Studio's content build host: builds one asset and no more. It imports the
// source with the pipeline's importer, processes it, and writes name.xnb: the runtime reader's name
// that the matching content type writer gives, then what that writer writes.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace XnaContentBuild
{
    public static class Program
    {
        class ImporterContext : ContentImporterContext { }

        class ProcessorContext : ContentProcessorContext { }

        /// <summary>
        /// XnaContentBuild pipeline.dll ImporterType ProcessorType source-file output.xnb
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 5)
            {
                Console.Error.WriteLine("usage: XnaContentBuild pipeline.dll ImporterType ProcessorType source-file output.xnb");
                return 2;
            }
            Type[] types = Assembly.LoadFrom(args[0]).GetTypes();
            object importer = Activator.CreateInstance(types.Single(t => t.Name == args[1]));
            object processor = Activator.CreateInstance(types.Single(t => t.Name == args[2]));

            object content = importer.GetType().GetMethod("Import").Invoke(importer, new object[] { Path.GetFullPath(args[3]), new ImporterContext() });
            MethodInfo process = processor.GetType().GetMethod("Process");
            content = process.Invoke(processor, new[] { content, new ProcessorContext() });

            Type writerBase = typeof(ContentTypeWriter<>).MakeGenericType(process.ReturnType);
            object writer = Activator.CreateInstance(types.Single(t => !t.IsAbstract && writerBase.IsAssignableFrom(t)));
            string readerName = (string)writerBase.GetMethod("GetRuntimeReader").Invoke(writer, new object[] { TargetPlatform.Windows });

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(args[4])));
            using (var output = new ContentWriter(File.Create(args[4])))
            {
                output.Write(readerName);
                output.Flush();
                writerBase.GetMethod("Write", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(writer, new[] { output, content });
            }
            return 0;
        }
    }
}
