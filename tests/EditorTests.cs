/*
 * Drives the particle effect editor's MainForm through its members and property grids. The tests
 * add and remove emitters, edit the grid objects and apply the edits, load textures, save and
 * reopen files, and drag on the preview. Each test gets a new form, shown and pumped once with
 * DoEvents, plus its own temp folder; Dispose frees both. Edits to the SettingsGrid and ShapeGrid
 * objects reach the collection only when ApplyEdit runs, and ApplyEdit replaces the emitter with a
 * new object rather than changing the old one.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Xunit;
using Zenvania.Solar.ParticleEffectEditor;
using Zenvania.Solar.ParticleEngine.Emitters;
using Point = System.Drawing.Point;

namespace Zenvania.Tests
{
    public class EditorTests : IDisposable
    {
        readonly MainForm form = new MainForm();
        readonly string folder = Path.Combine(Path.GetTempPath(), "zenvania-editor-" + Guid.NewGuid());

        public EditorTests()
        {
            Directory.CreateDirectory(folder);
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// This is the object the settings grid shows, which follows the emitter last added or
        /// selected, so it must be read again after the selection changes.
        /// </summary>
        Win_EmitterSettings SettingsGrid { get { return (Win_EmitterSettings)form.SettingsGrid.SelectedObject; } }

        /// <summary>
        /// A mouse button going down or up over the preview, as the control's own handling sees it.
        /// </summary>
        void Mouse(bool down)
        {
            // OnMouseDown and OnMouseUp are protected, so reflection calls them on the preview
            // with a left click at client point (10, 10). The drag test places the real cursor
            // itself before calling this.
            typeof(Control).GetMethod(down ? "OnMouseDown" : "OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form.Preview, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0) });
        }

        [Fact]
        public void AddsAnEmitterOfEachKindAndRemovesTheSelectedOne()
        {
            // One emitter of each EmitterType, in enum order; each is named after its kind plus a
            // running number from 1 to 4.
            foreach (EmitterType type in Enum.GetValues(typeof(EmitterType)))
                form.AddEmitter(type);

            Assert.Equal(new[] { typeof(PointEmitter), typeof(CircleEmitter), typeof(LineEmitter), typeof(RectangleEmitter) },
                form.Collection.Select(e => e.GetType()));
            Assert.Equal(new object[] { "Point 1", "Circle 2", "Line 3", "Rectangle 4" }, form.EmitterList.Items.Cast<object>());
            // The shape grid shows the settings of the emitter added last.
            Assert.IsType<Win_RectangleEmitterTypeSettings>(form.ShapeGrid.SelectedObject);
            Assert.Equal("Rectangle 4", SettingsGrid.EmitterName);

            // Each emitter draws with the preview camera's view through the preview's device.
            form.Collection[1].Trigger(1);
            form.Collection[1].Draw();
            // Drawing an emitter puts the preview camera's view matrix into the shared effect, and
            // the vertices reach the preview's own device.
            Assert.Equal(form.Preview.Camera.ViewMatrix, form.Effect.Parameters["View"].GetValueMatrix());
            Assert.NotNull(form.Preview.GraphicsDevice.DrawnVertices);

            // Selecting index 1 picks "Circle 2".
            form.EmitterList.SelectedIndex = 1;
            form.RemoveSelectedEmitter();
            // Removal does not renumber the emitters that remain.
            Assert.Equal(new[] { "Point 1", "Line 3", "Rectangle 4" }, form.Collection.Select(e => e.EmitterName));
            // The selection then falls on the line emitter, so its shape settings are shown.
            Assert.IsType<Win_LineEmitterTypeSettings>(form.ShapeGrid.SelectedObject);
        }

        [Fact]
        public void AnEditIsWrittenBackAndTheEmitterMadeAgain()
        {
            form.AddEmitter(EmitterType.Circle);
            // The emitter is kept so the test can show that ApplyEdit replaced it.
            Emitter before = form.Collection[0];
            SettingsGrid.EmitterName = "Ring";
            SettingsGrid.ParticlesPerSecond = 50;
            SettingsGrid.Enabled = false;
            // The offset is entered through the Vector3 type converter from the text "1, 2, 3", as
            // a grid cell would do it.
            SettingsGrid.Offset = (Vector3)TypeDescriptor.GetConverter(typeof(Vector3)).ConvertFromString("1, 2, 3");
            var shape = (Win_CircleEmitterTypeSettings)form.ShapeGrid.SelectedObject;
            shape.Radius = 7;
            // The grid takes 90 here, and after ApplyEdit the emitter holds π/2, which the check
            // reads to five places; the grid works in degrees and the emitter in radians.
            shape.EndAngle = 90;
            SettingsGrid.FadeIn = 3;
            SettingsGrid.UseBlackHole = true;
            SettingsGrid.BlackHole_Strength = 4;
            // All the edits above take effect together here.
            form.ApplyEdit();

            var after = Assert.IsType<CircleEmitter>(form.Collection[0]);
            Assert.NotSame(before, after);
            Assert.Equal("Ring", after.EmitterName);
            // The list entry is renamed along with the emitter.
            Assert.Equal("Ring", form.EmitterList.Items[0]);
            Assert.Equal(50, after.ParticleSystem.Settings.ParticlesPerSecond);
            Assert.False(after.Enabled);
            // The offset shows up as the rebuilt emitter's Position.
            Assert.Equal(new Vector3(1, 2, 3), after.Position);
            Assert.Equal(7, after.EmitterTypeSettings.Radius);
            Assert.Equal(Math.PI / 2, after.EmitterTypeSettings.EndAngle, 5);
            Assert.Equal("Ring", SettingsGrid.EmitterName);
            Assert.Equal(new object[] { 3f, true, 4f }, new object[] { SettingsGrid.FadeIn, SettingsGrid.UseBlackHole, SettingsGrid.BlackHole_Strength });
            after.Trigger(1);
            after.Draw();
            // The black-hole strength reaches the effect parameter only when the rebuilt emitter
            // draws.
            Assert.Equal(4, form.Effect.Parameters["BlackHoleStrength"].GetValueSingle());
        }

        [Fact]
        public void ATextureLoadedIsUsedByNameAndRemoved()
        {
            string path = Path.Combine(folder, "Smoke.png");
            // The 16-pixel width tells this texture apart from any other.
            using (var image = new System.Drawing.Bitmap(16, 8))
                image.Save(path);
            // The texture takes its name from the file name without the extension and keeps the
            // full source path.
            form.LoadTextures(new[] { path });
            Assert.Equal("Smoke", form.Textures[0].TextureName);
            Assert.Equal(path, form.Textures[0].TextureSourcePath);
            Assert.Equal(16, form.Textures[0].Texture.Width);
            Assert.Equal(new object[] { "Smoke" }, form.TextureList.Items.Cast<object>());

            form.AddEmitter(EmitterType.Point);
            // The upper-case "SMOKE" still finds the texture loaded as "Smoke", because the lookup
            // ignores case, as the Same assertion shows.
            SettingsGrid.TextureName = "SMOKE";
            form.ApplyEdit();
            form.Collection[0].Trigger(1);
            form.Collection[0].Draw();
            Assert.Same(form.Textures[0].Texture, form.Effect.Parameters["Texture"].GetValueTexture2D());

            // Removal by name ignores case too, and it empties both the texture store and the
            // list.
            form.RemoveTexture("smoke");
            Assert.Empty(form.Textures);
            Assert.Empty(form.TextureList.Items);
        }

        [Fact]
        public void ASavedFileOpensAsTheSameEmitters()
        {
            // The edits that follow go to the rectangle emitter, the one added last and still
            // selected.
            foreach (EmitterType type in Enum.GetValues(typeof(EmitterType)))
                form.AddEmitter(type);
            // A System.Drawing ARGB colour of (100, 10, 20, 30) is later read back as XNA
            // Color(10, 20, 30, 100), with alpha moved to the last argument.
            SettingsGrid.MinColor = System.Drawing.Color.FromArgb(100, 10, 20, 30);
            SettingsGrid.Duration = TimeSpan.FromSeconds(2.5);
            SettingsGrid.ColorDestinationBlend = Microsoft.Xna.Framework.Graphics.Blend.One;
            var rectangle = (Win_RectangleEmitterTypeSettings)form.ShapeGrid.SelectedObject;
            rectangle.Width = 12;
            rectangle.CreateOnEdge = true;
            rectangle.RotateVelocity = false;
            form.ApplyEdit();
            // The point emitter is selected, edited and applied separately from the rectangle.
            form.EmitterList.SelectedIndex = 0;
            ((Win_PointEmitterTypeSettings)form.ShapeGrid.SelectedObject).EllipticalVelocity = false;
            form.ApplyEdit();
            // Snapshot of the emitter objects so they can be compared with what the file reopens
            // as.
            var saved = form.Collection.ToList();

            string path = Path.Combine(folder, "effect.xml");
            // The "gone" folder does not exist, so the save fails; the form reports "Cannot save…"
            // in its status and throws nothing.
            form.SaveFile(Path.Combine(folder, "gone", "effect.xml"));
            Assert.StartsWith("Cannot save", form.Status.Text);
            form.SaveFile(path);
            // A successful save shows the path in the status line.
            Assert.Equal(path, form.Status.Text);
            form.OpenFile(path);

            Assert.Equal(saved.Select(e => e.EmitterName + e.EmitterType), form.Collection.Select(e => e.EmitterName + e.EmitterType));
            // No emitter object is reused; opening the file builds new ones.
            Assert.Empty(saved.Intersect(form.Collection));
            for (int i = 0; i < saved.Count; i++)
            {
                var was = saved[i].ParticleSystem.Settings;
                var now = form.Collection[i].ParticleSystem.Settings;
                Assert.Equal(new object[] { was.MaxParticles, was.ParticlesPerSecond, was.Duration, was.MinColor, was.MaxColor, was.MinVelocity, was.MaxVelocity,
                    was.MinEndSize, was.ColorDestinationBlend, was.BlendFactor, was.Offset, was.Enabled },
                    new object[] { now.MaxParticles, now.ParticlesPerSecond, now.Duration, now.MinColor, now.MaxColor, now.MinVelocity, now.MaxVelocity,
                    now.MinEndSize, now.ColorDestinationBlend, now.BlendFactor, now.Offset, now.Enabled });
            }
            // The rectangle's MinColor has survived the save and reopen with its alpha in place.
            Assert.Equal(new Color(10, 20, 30, 100), form.Collection[3].ParticleSystem.Settings.MinColor);
            Assert.False(((PointEmitter)form.Collection[0]).EmitterTypeSettings.EllipticalVelocity);
            var circle = ((CircleEmitter)form.Collection[1]).EmitterTypeSettings;
            // Radius 5, line length 10 and rectangle height 5 were never edited: they are the
            // values AddEmitter gave, carried through the save and reopen.
            Assert.Equal(new object[] { 5f, true }, new object[] { circle.Radius, circle.RadiateOutward });
            var line = ((LineEmitter)form.Collection[2]).EmitterTypeSettings;
            Assert.Equal(new object[] { 10f, true }, new object[] { line.LineLength, line.PerpendicularVelocity });
            var box = ((RectangleEmitter)form.Collection[3]).EmitterTypeSettings;
            Assert.Equal(new object[] { 12f, 5f, true, false }, new object[] { box.Rectangle.Width, box.Rectangle.Height, box.CreateOnEdge, box.RotateVelocity });
        }

        [Fact]
        public void AFileThatIsNotAnEffectCollectionIsRefusedAndTheCollectionKept()
        {
            form.AddEmitter(EmitterType.Point);
            var before = form.Collection.ToList();
            string path = Path.Combine(folder, "notes.xml");
            // Plain text that is not XML at all.
            File.WriteAllText(path, "not an effect collection");

            form.OpenFile(path);

            // The collection holds the same emitter objects as before the failed open.
            Assert.Equal(before, form.Collection);
            // The failure is reported in the status line with the path, and no exception escapes.
            Assert.StartsWith("Cannot open " + path, form.Status.Text);
            Assert.Equal(new object[] { "Point 1" }, form.EmitterList.Items.Cast<object>());
        }

        [Fact]
        public void APreviewDrawsBeforeItIsGivenAnEffect()
        {
            using (var window = new Form())
            {
                // A bare ModelViewerControl in its own window is never given an emitter
                // collection.
                var preview = new ModelViewerControl { Dock = DockStyle.Fill };
                window.Controls.Add(preview);
                window.Show();
                // The private Draw method is called through reflection and must not throw while
                // EmitterCollection is null.
                typeof(ModelViewerControl).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(preview, null);
                Assert.Null(preview.EmitterCollection);
            }
        }

        [Fact]
        public void DraggingOnThePreviewMovesTheCollection()
        {
            form.AddEmitter(EmitterType.Point);
            var preview = form.Preview;
            // The real cursor is put 40 pixels below the preview's centre, horizontally centred,
            // because the drag follows the cursor rather than the event's location.
            Cursor.Position = preview.PointToScreen(new Point(preview.ClientSize.Width / 2, preview.ClientSize.Height / 2 + 40));
            Mouse(true);
            Assert.True(preview.leftButtonIsDown);
            // The repaint runs while the button is down, and that is when the collection moves to
            // follow the cursor.
            preview.Refresh();

            // About 40 pixels below the centre, on the z = 0 plane 30 units in front of the camera.
            float below = preview.ClientSize.Height / 2 + 40 - preview.ClientSize.Height / 2f;
            // At 30 units with a 45° view, the visible height is 2·30·tan(π/8) ≈ 24.85 units; for
            // H = 600 and 40 pixels that is −40·24.85/600 ≈ −1.657. The value is negative because
            // screen y grows downward while world Y grows upward.
            float expected = -below * 2 * 30 * (float)Math.Tan(Math.PI / 8) / preview.ClientSize.Height;
            Vector3 position = form.Collection.Position;
            Assert.Equal(expected, position.Y, 2);
            Assert.Equal(0, position.X, 2);
            Assert.Equal(0, position.Z, 3);
            // The emitter moves with its collection.
            Assert.Equal(position, form.Collection[0].Position);

            // After the button is released, moving the cursor and repainting leaves the position
            // alone.
            Mouse(false);
            Assert.False(preview.leftButtonIsDown);
            Cursor.Position = preview.PointToScreen(new Point(10, 10));
            preview.Refresh();
            Assert.Equal(position, form.Collection.Position);
        }
    }
}
