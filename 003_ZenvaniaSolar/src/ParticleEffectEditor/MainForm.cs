/*
 * Runs a particle-effect editor whose emitters live in the preview control's EmitterCollection,
 * which is exposed here as Collection. Menu commands add, remove, open or save emitters. Each of
 * these changes ends in RefreshEmitterList, and the new selection makes ShowSelectedEmitter fill
 * the two property grids with Win_ wrapper objects. Editing a grid runs ApplyEdit, which never
 * changes an emitter in place: it reads the grids into fresh settings, disposes the old emitter
 * and stores a new one built by CreateEmitter at the same index. Every emitter is built with the
 * lazily loaded Effect, the preview's device and camera matrices, and a texture looked up by name
 * in Textures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEffectEditor.Serialization;
using Zenvania.Solar.ParticleEngine;
using Zenvania.Solar.ParticleEngine.Collections;
using Zenvania.Solar.ParticleEngine.Data;
using Zenvania.Solar.ParticleEngine.Emitters;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace Zenvania.Solar.ParticleEffectEditor
{
    /// <summary>
    /// The editor's window: the preview of the effect, the list of its emitters and of the loaded
    /// textures, a grid for the selected emitter's settings and one for its shape, and the menu.
    /// </summary>
    class MainForm : Form
    {
        internal readonly ModelViewerControl Preview = new ModelViewerControl { Dock = DockStyle.Fill };
        internal readonly ListBox EmitterList = new ListBox { Dock = DockStyle.Top, Height = 250 };
        internal readonly ListBox TextureList = new ListBox { Dock = DockStyle.Fill };
        internal readonly PropertyGrid SettingsGrid = new PropertyGrid { Dock = DockStyle.Fill };
        internal readonly PropertyGrid ShapeGrid = new PropertyGrid { Dock = DockStyle.Bottom, Height = 220 };
        internal readonly ToolStripStatusLabel Status = new ToolStripStatusLabel();
        /// <summary>
        /// Textures loaded from image files, named so that CreateEmitter can find them through each
        /// emitter's TextureName.
        /// </summary>
        internal readonly NamedTexture2DCollection Textures = new NamedTexture2DCollection();
        /// <summary>
        /// Cached by the Effect getter; null until the first read.
        /// </summary>
        Effect _effect;

        public MainForm()
        {
            Text = "Particle Effect Editor";
            ClientSize = new System.Drawing.Size(1200, 760);
            // The preview's Draw reads the collection from its first paint on.
            Preview.EmitterCollection = new EmitterCollection();
            // A left press sets the flag and a left release clears it; other buttons leave it
            // unchanged, since OR with false and AND with true keep the old value.
            Preview.MouseDown += (sender, e) => Preview.leftButtonIsDown |= e.Button == MouseButtons.Left;
            Preview.MouseUp += (sender, e) => Preview.leftButtonIsDown &= e.Button != MouseButtons.Left;
            // Every selection change reloads the grids, including the ones RefreshEmitterList
            // makes.
            EmitterList.SelectedIndexChanged += (sender, e) => ShowSelectedEmitter();
            // A change in either grid rebuilds the selected emitter from both grids.
            SettingsGrid.PropertyValueChanged += (sender, e) => ApplyEdit();
            ShapeGrid.PropertyValueChanged += (sender, e) => ApplyEdit();

            var lists = new Panel { Dock = DockStyle.Left, Width = 220 };
            // Docking runs from the last control added to the first, so the Emitters label takes
            // the very top, the emitter list sits under it, then the Textures label, and the
            // texture list fills the rest.
            lists.Controls.AddRange(new Control[] { TextureList, new Label { Text = "Textures", Dock = DockStyle.Top }, EmitterList, new Label { Text = "Emitters", Dock = DockStyle.Top } });
            var grids = new Panel { Dock = DockStyle.Right, Width = 320 };
            grids.Controls.AddRange(new Control[] { SettingsGrid, ShapeGrid });
            var status = new StatusStrip();
            status.Items.Add(Status);
            // Preview is added first, so it docks last and fills whatever the lists, grids, status
            // strip and menu leave.
            Controls.AddRange(new Control[] { Preview, lists, grids, status, CreateMenu() });
        }

        internal EmitterCollection Collection { get { return Preview.EmitterCollection; } }

        MenuStrip CreateMenu()
        {
            var file = new ToolStripMenuItem("&File");
            // Only a confirmed dialog opens a file; the dialog is disposed either way.
            file.DropDownItems.Add("&Open...", null, (s, e) => { using (var d = new OpenFileDialog { Filter = "Effect files (*.xml)|*.xml" }) if (d.ShowDialog(this) == DialogResult.OK) OpenFile(d.FileName); });
            file.DropDownItems.Add("&Save As...", null, (s, e) => { using (var d = new SaveFileDialog { Filter = "Effect files (*.xml)|*.xml" }) if (d.ShowDialog(this) == DialogResult.OK) SaveFile(d.FileName); });
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());

            var emitter = new ToolStripMenuItem("&Emitter");
            foreach (EmitterType type in Enum.GetValues(typeof(EmitterType)))
                emitter.DropDownItems.Add("Add " + type, null, (s, e) => AddEmitter(type));
            emitter.DropDownItems.Add("&Remove Selected", null, (s, e) => RemoveSelectedEmitter());

            var textures = new ToolStripMenuItem("&Textures");
            textures.DropDownItems.Add("&Load...", null, (s, e) => { using (var d = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.bmp;*.gif", Multiselect = true }) if (d.ShowDialog(this) == DialogResult.OK) LoadTextures(d.FileNames); });
            textures.DropDownItems.Add("&Remove Selected", null, (s, e) => { if (TextureList.SelectedItem != null) RemoveTexture((string)TextureList.SelectedItem); });

            var preview = new ToolStripMenuItem("&Preview");
            // CheckOnClick flips Checked before the handler runs, so the handler copies the new
            // state to the preview.
            preview.DropDownItems.Add(new ToolStripMenuItem("Show Emitter &Location", null, (s, e) => Preview.ShowEmitterLocation = ((ToolStripMenuItem)s).Checked) { CheckOnClick = true, Checked = true });
            preview.DropDownItems.Add(new ToolStripMenuItem("Show &Offsets", null, (s, e) => Preview.ShowOffsets = ((ToolStripMenuItem)s).Checked) { CheckOnClick = true, Checked = true });
            preview.DropDownItems.Add(new ToolStripMenuItem("Rotating &Gravity", null, (s, e) => Preview.AnimateRotatingGravity = ((ToolStripMenuItem)s).Checked) { CheckOnClick = true });
            preview.DropDownItems.Add("&Background Colour...", null, (s, e) =>
            {
                using (var d = new ColorDialog())
                    if (d.ShowDialog(this) == DialogResult.OK)
                        Preview.BackColor = new Microsoft.Xna.Framework.Color(d.Color.R, d.Color.G, d.Color.B, 255);
            });
            preview.DropDownItems.Add("&Reset Camera", null, (s, e) => Preview.ResetCamera());

            var menu = new MenuStrip();
            menu.Items.AddRange(new ToolStripItem[] { file, emitter, textures, preview });
            return menu;
        }

        /// <summary>
        /// The particle effect, loaded through the preview's device.
        /// </summary>
        internal Effect Effect
        {
            // The first read creates a ContentManager over the preview's services and loads the
            // effect asset from the Content folder; later reads return that same instance.
            get { return _effect ?? (_effect = new ContentManager(Preview.Services, "Content").Load<Effect>("ParticleEffect")); }
        }

        internal void AddEmitter(EmitterType type)
        {
            // New emitters hold up to 1000 particles. The name uses the count before the add: with
            // two emitters, adding a Circle gives "Circle 3". Names can repeat after removals.
            EmitterSettings settings = new EmitterSettings(1000)
            {
                EmitterName = type + " " + (Collection.Count + 1),
                ParticlesPerSecond = 20,
                MinHorizontalVelocity = -2, MaxHorizontalVelocity = 2,
                MinVerticalVelocity = 4, MaxVerticalVelocity = 8,
                MinEndSize = 2, MaxEndSize = 3
            };
            EmitterTypeSettings shape;
            switch (type)
            {
                case EmitterType.Circle: shape = new CircleEmitterTypeSettings(5, true); break;
                case EmitterType.Line: shape = new LineEmitterTypeSettings(10, 0, true); break;
                case EmitterType.Rectangle: shape = new RectangleEmitterTypeSettings(new RectangleF(Vector2.Zero, 0, new Vector2(10, 5)), 0, true); break;
                // Point, and any other type, gets a point shape.
                default: shape = new PointEmitterTypeSettings(); break;
            }
            Collection.Add(CreateEmitter(settings, shape));
            // Assigning the position to itself runs the collection's Position setter again, now
            // that the collection holds the new emitter.
            Collection.Position = Collection.Position;
            // Selecting the new last entry loads it into the grids.
            RefreshEmitterList(Collection.Count - 1);
        }

        internal void RemoveSelectedEmitter()
        {
            int index = EmitterList.SelectedIndex;
            if (index < 0)
                return;
            // The emitter is disposed before it leaves the collection.
            Collection[index].Dispose();
            Collection.RemoveAt(index);
            // Keeps the same position selected, or the new last one. Removing index 2 of 3 selects
            // 1; removing the only emitter gives -1, which clears the grids.
            RefreshEmitterList(Math.Min(index, Collection.Count - 1));
        }

        /// <summary>
        /// Writes the grids back and makes the selected emitter again from every setting they hold.
        /// </summary>
        internal void ApplyEdit()
        {
            int index = EmitterList.SelectedIndex;
            if (index < 0)
                return;
            Emitter emitter = Collection[index];
            // Keeps the emitter's particle capacity; every other value comes from the settings
            // grid.
            EmitterSettings settings = new EmitterSettings(emitter.ParticleSystem.Settings.MaxParticles);
            ((Win_EmitterSettings)SettingsGrid.SelectedObject).GetEmitterSettings(settings);
            // The current shape object is updated in place and handed to the new emitter.
            EmitterTypeSettings shape = ShapeOf(emitter);
            // ShowSelectedEmitter built the grid's wrapper from this very shape, so the wrapper
            // type matches and each cast holds.
            switch (ShapeGrid.SelectedObject)
            {
                case Win_CircleEmitterTypeSettings circle: circle.GetEmitterTypeSettings((CircleEmitterTypeSettings)shape); break;
                case Win_LineEmitterTypeSettings line: line.GetEmitterTypeSettings((LineEmitterTypeSettings)shape); break;
                case Win_RectangleEmitterTypeSettings rectangle: rectangle.GetEmitterTypeSettings((RectangleEmitterTypeSettings)shape); break;
                case Win_PointEmitterTypeSettings point: ((PointEmitterTypeSettings)shape).EllipticalVelocity = point.EllipticalVelocity; break;
            }
            // The old emitter is disposed before its replacement is stored, and its live particles
            // are not carried over.
            emitter.Dispose();
            Collection[index] = CreateEmitter(settings, shape);
            Collection.Position = Collection.Position;
            // Rebuilding the list shows a changed name, and reselecting rebuilds the grids from
            // the new emitter.
            RefreshEmitterList(index);
        }

        internal void LoadTextures(string[] paths)
        {
            foreach (string path in paths)
            {
                // Each texture is named after its file without the extension: a path ending in
                // spark.png gives spark. The stream is closed once the texture is made. A file
                // that fails throws out of the loop, and the files before it stay added.
                using (Stream stream = File.OpenRead(path))
                    Textures.Add(new NamedTexture2D(Path.GetFileNameWithoutExtension(path), path, Texture2D.FromStream(Preview.GraphicsDevice, stream)));
            }
            RefreshTextureList();
        }

        internal void RemoveTexture(string name)
        {
            Textures.RemoveTextureByName(name);
            RefreshTextureList();
        }

        /// <summary>
        /// Replaces the collection with the file's emitters; a file that cannot be read shows its
        /// error and leaves the collection as it was.
        /// </summary>
        internal void OpenFile(string path)
        {
            List<Emitter> emitters;
            try
            {
                List<OutputSettings> read;
                // Reading and converting both finish before the collection is touched, so a
                // failure in either leaves it unchanged.
                FileHandler.ReadFile(path, out read);
                emitters = read.ConvertAll(CreateEmitter);
            }
            catch (Exception ex)
            {
                Status.Text = "Cannot open " + path + ": " + ex.Message;
                return;
            }
            // The old emitters are disposed before the collection is cleared and refilled.
            foreach (Emitter emitter in Collection)
                emitter.Dispose();
            Collection.Clear();
            Collection.AddRange(emitters);
            Collection.Position = Collection.Position;
            Status.Text = path;
            // Selects the first emitter, or none for an empty file.
            RefreshEmitterList(Collection.Count > 0 ? 0 : -1);
        }

        /// <summary>
        /// Writes the collection to the file; a file that cannot be written shows its error.
        /// </summary>
        internal void SaveFile(string path)
        {
            try
            {
                FileHandler.WriteFile(path, Collection);
            }
            catch (Exception ex)
            {
                Status.Text = "Cannot save " + path + ": " + ex.Message;
                return;
            }
            Status.Text = path;
        }

        Emitter CreateEmitter(OutputSettings output)
        {
            EmitterSettings settings;
            EmitterTypeSettings shape;
            output.ConvertToEmitterSettings(out settings, out shape);
            // The name is written nowhere on the way back: the caller keeps it.
            settings.EmitterName = output.EmitterName;
            return CreateEmitter(settings, shape);
        }

        Emitter CreateEmitter(EmitterSettings settings, EmitterTypeSettings shape)
        {
            Texture2D texture;
            // The texture is found by the settings' TextureName among the loaded Textures.
            Textures.GetTextureByName(settings.TextureName, true, out texture);
            // The camera matrices are taken as they stand when the emitter is built.
            return ParticleEffectImporter.CreateEmitter(Preview.GraphicsDevice, Effect, settings, shape, texture,
                Preview.Camera.ViewMatrix, Preview.Camera.ProjectionMatrix);
        }

        static EmitterTypeSettings ShapeOf(Emitter emitter)
        {
            // Each emitter class keeps its shape in its own field, so the cast follows
            // EmitterType. An emitter whose class doesn't match its EmitterType throws
            // InvalidCastException.
            switch (emitter.EmitterType)
            {
                case EmitterType.Circle: return ((CircleEmitter)emitter).EmitterTypeSettings;
                case EmitterType.Line: return ((LineEmitter)emitter).EmitterTypeSettings;
                case EmitterType.Rectangle: return ((RectangleEmitter)emitter).EmitterTypeSettings;
                default: return ((PointEmitter)emitter).EmitterTypeSettings;
            }
        }

        void ShowSelectedEmitter()
        {
            int index = EmitterList.SelectedIndex;
            if (index < 0)
            {
                // With no selection, both grids are emptied.
                SettingsGrid.SelectedObject = ShapeGrid.SelectedObject = null;
                return;
            }
            // Fresh wrapper objects are built on every selection, so grid edits reach the emitter
            // only through ApplyEdit.
            Win_EmitterSettings settings = new Win_EmitterSettings();
            settings.SetFromEmitterSettings(Collection[index].ParticleSystem.Settings);
            SettingsGrid.SelectedObject = settings;

            EmitterTypeSettings shape = ShapeOf(Collection[index]);
            switch (shape)
            {
                case CircleEmitterTypeSettings circle:
                    var circleGrid = new Win_CircleEmitterTypeSettings();
                    circleGrid.SetEmitterTypeSettings(circle);
                    ShapeGrid.SelectedObject = circleGrid;
                    break;
                case LineEmitterTypeSettings line:
                    var lineGrid = new Win_LineEmitterTypeSettings();
                    lineGrid.SetEmitterTypeSettings(line);
                    ShapeGrid.SelectedObject = lineGrid;
                    break;
                case RectangleEmitterTypeSettings rectangle:
                    var rectangleGrid = new Win_RectangleEmitterTypeSettings();
                    rectangleGrid.SetEmitterTypeSettings(rectangle);
                    ShapeGrid.SelectedObject = rectangleGrid;
                    break;
                default:
                    // A point shape has a single value, which is copied directly.
                    ShapeGrid.SelectedObject = new Win_PointEmitterTypeSettings { EllipticalVelocity = ((PointEmitterTypeSettings)shape).EllipticalVelocity };
                    break;
            }
        }

        void RefreshEmitterList(int selected)
        {
            EmitterList.Items.Clear();
            foreach (Emitter emitter in Collection)
                EmitterList.Items.Add(emitter.EmitterName);
            // Clearing the list, then selecting, shows the selected emitter in the grids.
            EmitterList.SelectedIndex = selected;
        }

        void RefreshTextureList()
        {
            TextureList.Items.Clear();
            foreach (NamedTexture2D texture in Textures)
                TextureList.Items.Add(texture.TextureName);
        }
    }
}
