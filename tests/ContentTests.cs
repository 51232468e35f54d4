/*
 * Builds an XML emitter-collection file into an .xnb with the content build program, then loads it
 * through a ContentManager and turns it into emitters, checking that every shape and settings
 * value survives the trip. Each test instance gets a fresh GUID-named temp folder holding two 8×4
 * PNGs, Spark and Smoke, which the loaded emitters name as their textures. Dispose removes that
 * folder. Build must run before the manager loads an asset, because it writes the .xnb into root,
 * which is also the manager's root directory. The second test checks that a wrong-typed or absent
 * asset throws ContentLoadException.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using Zenvania.Solar.ParticleEngine.Collections;
using Zenvania.Solar.ParticleEngine.Data;
using Zenvania.Solar.ParticleEngine.Emitters;
using Zenvania.Solar.ParticleEngine.Pipeline;
using Color = Microsoft.Xna.Framework.Color;

namespace Zenvania.Tests
{
    /// <summary>
    /// Hands a device to ContentManager, as a game's or the editor's services do.
    /// </summary>
    class DeviceServices : IServiceProvider, IGraphicsDeviceService
    {
        /// <summary>
        /// One device is made per services object, with an 800×600 back buffer, and ContentManager
        /// reaches it through GetService.
        /// </summary>
        public GraphicsDevice GraphicsDevice { get; } = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, GraphicsProfile.HiDef,
            new PresentationParameters { BackBufferWidth = 800, BackBufferHeight = 600 });
#pragma warning disable 67
        /// <summary>
        /// The interface requires these events but nothing here raises them, so warning 67 (event
        /// never used) is switched off around them.
        /// </summary>
        public event EventHandler<EventArgs> DeviceCreated, DeviceDisposing, DeviceReset, DeviceResetting;
#pragma warning restore 67
        /// <summary>
        /// Only IGraphicsDeviceService is answered, with this object; every other service type gets
        /// null.
        /// </summary>
        public object GetService(Type serviceType) { return serviceType == typeof(IGraphicsDeviceService) ? this : null; }
    }

    public class ContentTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps each test instance's files apart from every other run.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "zenvania-content-" + Guid.NewGuid());
        readonly DeviceServices services = new DeviceServices();

        public ContentTests()
        {
            Directory.CreateDirectory(root);
            // Both images are 8 pixels wide, so the width check after drawing shows which file was
            // bound.
            foreach (string texture in new[] { "Spark", "Smoke" })
                using (var image = new Bitmap(8, 4))
                    image.Save(Path.Combine(root, texture + ".png"));
        }

        /// <summary>
        /// The recursive delete also removes the built .xnb files and the PNGs.
        /// </summary>
        public void Dispose() { Directory.Delete(root, true); }

        void Build(string source, string asset)
        {
            // Main gets the importer assembly's path, the importer and processor names, the source
            // file and the output path; writing asset + ".xnb" into root lets ContentManager load
            // it by the bare asset name.
            int exit = XnaContentBuild.Program.Main(new[] { typeof(EffectCollectionXmlImporter).Assembly.Location, "EffectCollectionXmlImporter",
                "EffectCollectionProcessor", source, Path.Combine(root, asset + ".xnb") });
            // A non-zero exit code means the build failed, and the test stops here.
            Assert.Equal(0, exit);
        }

        [Fact]
        public void AnEffectFileBuiltByThePipelineLoadsAsItsEmitters()
        {
            // The source XML is read from the Data folder beside the test binaries.
            Build(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "FourEmitters.xml"), "FourEmitters");
            var content = new ContentManager(services, root);
            EmitterCollection collection;
            // The effect is made with null bytecode; its Parameters are only read back after Draw
            // to see what was bound.
            var effect = new Effect(services.GraphicsDevice, null);
            // The content manager is passed so the emitters can load their textures by name; view
            // and projection are identity, and the collection comes back through the out
            // parameter.
            ParticleEffectImporter.CreateEmitterCollection(services.GraphicsDevice, effect, content,
                content.Load<EmitterCollectionInfo>("FourEmitters"), Matrix.Identity, Matrix.Identity, out collection);

            // Emitters come back in the order the file lists them, one of each shape.
            Assert.Equal(new[] { "Spark", "Ring", "Rain", "Box" }, collection.ConvertAll(e => e.EmitterName));
            Assert.False(((PointEmitter)collection[0]).EmitterTypeSettings.EllipticalVelocity);
            var ring = ((CircleEmitter)collection[1]).EmitterTypeSettings;
            Assert.Equal(new[] { 4.5f, 0f, 1.5f }, new[] { ring.Radius, ring.StartAngle, ring.EndAngle });
            Assert.True(ring.RadiateOutward);
            var rain = ((LineEmitter)collection[2]).EmitterTypeSettings;
            Assert.Equal(new[] { 20f, 0.5f }, new[] { rain.LineLength, rain.Rotation });
            Assert.True(rain.PerpendicularVelocity);
            var box = ((RectangleEmitter)collection[3]).EmitterTypeSettings;
            Assert.Equal(new[] { 6f, 2f, 0.25f }, new[] { box.Rectangle.Width, box.Rectangle.Height, box.Rotation });
            Assert.True(box.CreateOnEdge);
            Assert.False(box.RotateVelocity);

            // The last emitter's particle-system settings are checked field by field against the
            // values in FourEmitters.xml.
            var s = collection[3].ParticleSystem.Settings;
            Assert.Equal(250u, s.MaxParticles);
            Assert.Equal("Smoke", s.TextureName);
            Assert.Equal(12.5f, s.ParticlesPerSecond);
            Assert.Equal(TimeSpan.FromSeconds(3), s.Duration);
            Assert.Equal(new Vector3(1, -2, 3), s.Offset);
            Assert.Equal(new[] { -1f, 1f, 2f, 4f, 0.5f, 0.75f }, new[] { s.MinHorizontalVelocity, s.MaxHorizontalVelocity,
                s.MinVerticalVelocity, s.MaxVerticalVelocity, s.EmitterVelocitySensitivity, s.EndVelocity });
            Assert.Equal(new Vector3(0, -9.5f, 0), s.Gravity);
            Assert.Equal(new Color(10, 20, 30, 200), s.MinColor);
            Assert.Equal(new Color(110, 120, 130, 255), s.MaxColor);
            Assert.Equal(new[] { -1.5f, 1.5f, 2f, 3f, 6f, 8f }, new[] { s.MinRotateSpeed, s.MaxRotateSpeed, s.MinStartSize, s.MaxStartSize, s.MinEndSize, s.MaxEndSize });
            Assert.Equal(Blend.One, s.AlphaDestinationBlend);
            Assert.Equal(BlendFunction.Max, s.ColorBlendFunction);
            Assert.Equal(new Color(255, 128, 0, 255), s.BlendFactor);

            // The emitter draws with the texture its settings name, loaded from Spark.png.
            collection[0].Trigger(1);
            // Trigger(1) gives the emitter one particle, so Draw binds its texture; a width of 8
            // matches Spark.png.
            collection[0].Draw();
            Assert.Equal(8, effect.Parameters["Texture"].GetValueTexture2D().Width);
        }

        [Fact]
        public void AFileThatIsNotAnEffectCollectionAndAMissingAssetFailToLoad()
        {
            // The file is valid XML, but its root is Scene rather than an effect collection.
            string other = Path.Combine(root, "Other.xml");
            File.WriteAllText(other, "<?xml version=\"1.0\"?><Scene><Emitter /></Scene>");
            // Build asserts exit code 0, so the pipeline accepts this file; the failure only comes
            // at load time.
            Build(other, "Other");
            var content = new ContentManager(services, root);
            Assert.Throws<ContentLoadException>(() => content.Load<EmitterCollectionInfo>("Other"));
            // No Missing.xnb was ever built.
            Assert.Throws<ContentLoadException>(() => content.Load<EmitterCollectionInfo>("Missing"));
            // Asking for the built asset as a different type also fails.
            Assert.Throws<ContentLoadException>(() => content.Load<Texture2D>("Other"));
        }
    }
}
