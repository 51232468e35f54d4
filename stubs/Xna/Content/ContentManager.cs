// Stand-in for XNA 4.0: loading content at run time, only the members this project calls.
// An asset the content build wrote as name.xnb is read by the runtime reader that the file names;
// assets that only XNA's own importers would build are read raw: Texture2D from name.png, Effect
// from name.fx (its source is kept, nothing compiles it) and SpriteFont from name.spritefont.
using System;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager : IDisposable
    {
        public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, "") { }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            ServiceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public IServiceProvider ServiceProvider { get; private set; }

        /// <summary>
        /// Relative to the program's own folder, as XNA's title location is.
        /// </summary>
        public string RootDirectory { get; set; }

        public virtual T Load<T>(string assetName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, assetName);
            if (File.Exists(path + ".xnb"))
            {
                using (var reader = new ContentReader(File.OpenRead(path + ".xnb")))
                    return reader.ReadAsset<T>();
            }
            if (typeof(T) == typeof(Texture2D) && File.Exists(path + ".png"))
            {
                using (Stream stream = File.OpenRead(path + ".png"))
                    return (T)(object)Texture2D.FromStream(GraphicsDevice, stream);
            }
            if (typeof(T) == typeof(Effect) && File.Exists(path + ".fx"))
                return (T)(object)new Effect(GraphicsDevice, File.ReadAllBytes(path + ".fx"));
            if (typeof(T) == typeof(SpriteFont) && File.Exists(path + ".spritefont"))
                return (T)(object)new SpriteFont();
            throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
        }

        GraphicsDevice GraphicsDevice
        {
            get { return ((IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice; }
        }

        public void Dispose() { }
    }

    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public sealed class ContentReader : BinaryReader
    {
        internal ContentReader(Stream input) : base(input) { }

        internal T ReadAsset<T>()
        {
            string readerName = ReadString();
            Type readerType = Type.GetType(readerName);
            if (readerType == null || !typeof(ContentTypeReader<T>).IsAssignableFrom(readerType))
                throw new ContentLoadException("The content reader " + readerName + " does not read " + typeof(T).Name + ".");
            return ((ContentTypeReader<T>)Activator.CreateInstance(readerType)).Read(this, default(T));
        }
    }

    public abstract class ContentTypeReader<T>
    {
        protected internal abstract T Read(ContentReader input, T existingInstance);
    }
}
