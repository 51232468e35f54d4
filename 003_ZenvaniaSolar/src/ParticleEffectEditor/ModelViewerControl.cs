/*
 * Shows a live 3D preview of an emitter collection inside a WinForms graphics-device control.
 * Initialize builds the camera, the template vertex arrays for the line overlays, their buffers
 * and a repaint timer. Each paint runs Draw, which reads the stopwatch and calls Update. Update
 * drags the collection to the cursor's point on the z = 0 plane while leftButtonIsDown is set,
 * turns gravity when that is enabled, steps the emitters and restarts the stopwatch. Draw then
 * renders the emitters and overlays a lime crosshair at the collection position and a magenta X
 * for each emitter's offset.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Camera = Zenvania.Solar.ParticleEngineTest.Camera;
using Point = System.Drawing.Point;
using Zenvania.Solar.ParticleEngine.Collections;
using Zenvania.Solar.ParticleEngine.Emitters;

namespace Zenvania.Solar.ParticleEffectEditor
{
	/// <summary>
	/// Preview pane. A timer invalidates it every 15 ms (under Mono an Application.Idle loop starves
	/// every other paint and timer), so Draw runs as a continuous loop and steps the emitters by the
	/// time since the previous frame.
	/// </summary>
	class ModelViewerControl : WinFormsGraphicsDevice.GraphicsDeviceControl
	{
		/// <summary>
		/// Length of the animated gravity vector, and also the default camera distance: the camera
		/// starts 30 units down the negative Z axis.
		/// </summary>
		const float _gravityForce = 30;

		/// <summary>
		/// Template for the offset marker: read as a line list, the four points make two diagonal
		/// segments, a 10 by 10 X centred on the origin.
		/// </summary>
		private static Vector3[] OriginalOffsetVerts = new[]
			{
			new Vector3(-5, -5, 0),
			new Vector3( 5,  5, 0),
			new Vector3(-5,  5, 0),
			new Vector3( 5, -5, 0)
			};
		/// <summary>
		/// Assigned by the owner. While it is null, Draw only clears the screen and sets up the
		/// line effect: it does no update, draws no emitters and shows neither overlay.
		/// </summary>
		public EmitterCollection EmitterCollection;

		/// <summary>
		/// Created on the first Draw and reused by both overlays on every later frame.
		/// </summary>
		BasicEffect lineEffect = null;

		/// <summary>
		/// Angle in radians. It grows by 0.5 per second only while AnimateRotatingGravity is true,
		/// so turning the animation off and on again resumes from the same angle.
		/// </summary>
		float _gravityRotation;

		#region Emitter Marker
		/// <summary>
		/// Crosshair template. The first four points make two 20-unit axis lines and the last eight
		/// make a 2.5-unit square outline, six line-list segments in all.
		/// </summary>
		Vector3[] OriginalMarkerVerts;
		/// <summary>
		/// Working copies that SetCrosshairPosition and SetOffsetVerts overwrite with translated
		/// points each frame.
		/// </summary>
		Vector3[] MarkerVerts;
		Vector3[] OffsetVerts;

		// create vertex positions and vertex colors for BasicEffect

		VertexPositionColor[] MarkerVPC;
		VertexPositionColor[] OffsetVPC;

		// declare a vertex and index buffers, respectively, to draw the line
		DynamicVertexBuffer vbuffer;
		DynamicVertexBuffer offsetBuffer;
		IndexBuffer ibuffer;
		#endregion
		/// <summary>
		/// While true, every Update moves the whole collection to the cursor.
		/// </summary>
		public bool leftButtonIsDown = false;
		MouseState _lastMouseState;
		/// <summary>
		/// Hides the WinForms BackColor with an XNA Color, which Draw passes to
		/// GraphicsDevice.Clear.
		/// </summary>
		public new Color BackColor { get; set; }

		public Camera Camera { get; set; }
		public bool AnimateRotatingGravity { get; set; }
		public bool AutoTrigger { get; set; }
		public bool ShowEmitterLocation { get; set; }
		public bool ShowOffsets { get; set; }

		/// <summary>
		/// Time since the last Update. Draw reads it as the frame step before Update restarts it.
		/// </summary>
		private Stopwatch timer;

		protected override void Initialize()
		{
			timer = Stopwatch.StartNew();
			
			BackColor = Color.Black;
			// The camera looks from (0, 0, -30) at the origin, so the z = 0 plane used for mouse
			// picking faces the view.
			Camera = new Camera(new Vector2(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), "Camera")
				{
					AspectRatio = this.GraphicsDevice.Viewport.AspectRatio,
					FieldOfView = 45f,
					FarPlane = 1000f,
					NearPlane = 1f,
					Position = Vector3.UnitZ * -_gravityForce,
					Target = Vector3.Zero,
				};
			Camera.UpdateMatricies();
			
			_lastMouseState = Mouse.GetState();
			ShowEmitterLocation = true;
			ShowOffsets = true;

			OriginalMarkerVerts = new []
			{
				new Vector3(-10, 0, 0),
				new Vector3(10, 0, 0),
				new Vector3(0, 10, 0),
				new Vector3(0, -10, 0),
				new Vector3(-1.25f, 1.25f, 0),
				new Vector3(1.25f, 1.25f, 0),
				new Vector3(1.25f, 1.25f, 0),
				new Vector3(1.25f, -1.25f, 0),
				new Vector3(1.25f, -1.25f, 0),
				new Vector3(-1.25f, -1.25f, 0),
				new Vector3(-1.25f, -1.25f, 0),
				new Vector3(-1.25f, 1.25f, 0),
			};
			
			MarkerVerts = new Vector3[OriginalMarkerVerts.Length];
			MarkerVPC = new VertexPositionColor[MarkerVerts.Length];
			for (int i = 0; i < OriginalMarkerVerts.Length; i++)
			{
				MarkerVerts[i] = OriginalMarkerVerts[i];
				MarkerVPC[i] = new VertexPositionColor(MarkerVerts[i], Color.Lime);
			}
			// Sized to hold exactly the 12 crosshair vertices.
			vbuffer = new DynamicVertexBuffer(GraphicsDevice, typeof(VertexPositionColor), MarkerVerts.Length, BufferUsage.None);

			OffsetVerts = new Vector3[OriginalOffsetVerts.Length];
			OffsetVPC = new VertexPositionColor[OriginalOffsetVerts.Length];
			offsetBuffer = new DynamicVertexBuffer(GraphicsDevice, typeof(VertexPositionColor), OffsetVerts.Length, BufferUsage.None);
			for (int i = 0; i < OriginalOffsetVerts.Length; i++)
			{
				OffsetVerts[i] = OriginalOffsetVerts[i];
				OffsetVPC[i].Position = OffsetVerts[i];
				OffsetVPC[i].Color = Color.Magenta;
			}

			// Each tick only invalidates the control. The repaint that follows runs Draw, so the
			// emitters never advance without a paint.
			new Timer { Interval = 15, Enabled = true }.Tick += (e, i_) => Invalidate();
		}

		/// <summary>
		/// Every overload replaces the camera outright, so any earlier strafe, zoom or rotation is
		/// lost.
		/// </summary>
		public void ResetCamera()
		{
			base.Update();
			Camera = new Camera(new Vector2(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), "Camera")
			{
				AspectRatio = this.GraphicsDevice.Viewport.AspectRatio,
				FieldOfView = 45f,
				FarPlane = 1000f,
				NearPlane = 1f,
				Position = Vector3.UnitZ * -_gravityForce,
				Target = Vector3.Zero,
			};
			Camera.UpdateMatricies();
		}

		public void ResetCamera(Vector3 pos, float near, float far)
		{
			base.Update();
			Camera = new Camera(new Vector2(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), "Camera")
			{
				AspectRatio = this.GraphicsDevice.Viewport.AspectRatio,
				FieldOfView = 45f,
				FarPlane = far,
				NearPlane = near,
				Position = pos,
				Target = Vector3.Zero,
			};
			Camera.UpdateMatricies();
		}

		public void ResetCamera(Vector3 pos, float near, float far, float fov)
		{
			base.Update();
			Camera = new Camera(new Vector2(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), "Camera")
			{
				AspectRatio = this.GraphicsDevice.Viewport.AspectRatio,
				FieldOfView = fov,
				FarPlane = far,
				NearPlane = near,
				Position = pos,
				Target = Vector3.Zero,
			};
			Camera.UpdateMatricies();
		}


		/// <summary>
		/// Sizes the camera from the control's Width and Height, not from the viewport.
		/// </summary>
		public void ResetCamera(Vector3 pos, float near, float far, float fov, bool useClientSize)
		{
			base.Update();
			Camera = new Camera(new Vector2(this.Width, this.Height), "Camera")
			{
				AspectRatio = (float)Width / Height,
				FieldOfView = fov,
				FarPlane = far,
				NearPlane = near,
				Position = pos,
				Target = Vector3.Zero,
			};
			Camera.UpdateMatricies();
		}
		
		/// <summary>
		/// Order matters here: the position and gravity are set before the emitters step. Because
		/// the stopwatch restarts last, each dt covers the span between two Update calls, and the
		/// first one covers the span since Initialize.
		/// </summary>
		public void Update(float dt)
		{
			if (leftButtonIsDown)
			{
				Vector3 mousePos = GetMousePosition();

			EmitterCollection.Position = mousePos;
			}

			if(AnimateRotatingGravity)
			{
				// At 60 frames per second, dt is about 0.0167 and the angle gains about 0.0083
				// rad, so a full turn takes 4π, about 12.6 seconds.
				_gravityRotation += dt * .5f;
			float x1 = (float)Math.Cos(_gravityRotation);
			float y1 = (float)Math.Sin(_gravityRotation);

			Vector3 g = Vector3.Right;
			// Rotates the unit X vector by the angle, giving (cos, sin, 0). An angle of π/2 yields
			// (0, 1, 0), which becomes (0, 30, 0) after scaling by _gravityForce.
			g.X = 1 * x1 - 0 * y1;
			g.Y = 1 * y1 + 0 * x1;

			EmitterCollection.SetGravity(g * _gravityForce);
		}

			EmitterCollection.Update(dt);
			timer.Reset();
			timer.Start();
		}

		/// <summary>
		/// Converts the cursor into control-relative pixels, unprojects two depths into a
		/// world-space ray and returns the point where that ray meets the z = 0 plane.
		/// </summary>
		private Vector3 GetMousePosition()
		{
			MouseState mousepos = Mouse.GetState();

			Vector2 screenpos = new Vector2(mousepos.X, mousepos.Y);
			Point xnastart = PointToScreen(System.Drawing.Point.Empty);
			// Subtracts the control's screen origin. A mouse at (500, 300) over a control whose
			// top-left is at (200, 100) gives (300, 200).
			screenpos -= new Vector2(xnastart.X, xnastart.Y);

			Vector3 nearSource = new Vector3(screenpos.X, screenpos.Y, Camera.Position.Z);
			Vector3 farSource = new Vector3(screenpos.X, screenpos.Y, 1f);

			Vector3 nearPoint = GraphicsDevice.Viewport.Unproject(nearSource, Camera.ProjectionMatrix, Camera.ViewMatrix, Matrix.Identity);
			Vector3 farPoint = GraphicsDevice.Viewport.Unproject(farSource, Camera.ProjectionMatrix, Camera.ViewMatrix, Matrix.Identity);

			Ray toWorld = new Ray(nearPoint, Vector3.Normalize(farPoint - nearPoint));
			// The normal is (0, 0, -1) and D is 0, so this is the plane z = 0, where the
			// collection is placed.
			Plane p = new Plane(Vector3.Forward, 0f);
			float? distance = toWorld.Intersects(p);

			return nearPoint + (toWorld.Direction * distance.Value);
		}
		
		protected override void Draw()
		{
			// Must be read before Update, because Update restarts the stopwatch.
			float dt = (float)timer.Elapsed.TotalSeconds;
			GraphicsDevice.Clear(BackColor);
			
			if (EmitterCollection != null)
			{
				Update(dt);
				// With an empty collection the update still runs but nothing is drawn.
				if (EmitterCollection.Count > 0)
				{
					EmitterCollection.Draw(GraphicsDevice, dt);
				}
			}

			if(lineEffect == null)
			{
				lineEffect = new BasicEffect(GraphicsDevice);
				lineEffect.VertexColorEnabled = true;
			}

			lineEffect.Projection = Camera.ProjectionMatrix;
			lineEffect.View = Camera.ViewMatrix;
			lineEffect.World = Matrix.Identity;

			if(ShowEmitterLocation && EmitterCollection != null)
			{
				SetCrosshairPosition(EmitterCollection.Position);

				foreach (var pass in lineEffect.Techniques.SelectMany(technique => technique.Passes))
				{
					pass.Apply();
					GraphicsDevice.SetVertexBuffer(vbuffer);
					GraphicsDevice.BlendState = BlendState.Opaque;
					// 12 vertices make 6 line segments. DrawUserPrimitives reads MarkerVPC
					// directly from memory.
					GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, MarkerVPC, 0, MarkerVPC.Length / 2);
				}
			}

			if(ShowOffsets && EmitterCollection != null)
			{
				foreach (var pass in lineEffect.Techniques.SelectMany(technique => technique.Passes))
				{
					pass.Apply();
					foreach (Emitter emitter in EmitterCollection)
					{
						// Each emitter's offset is relative to the collection position, so the
						// marker is drawn at their sum. The 4 vertices make 2 lines.
						SetOffsetVerts(emitter.ParticleSystem.Settings.Offset + EmitterCollection.Position);
						GraphicsDevice.SetVertexBuffer(vbuffer);
						GraphicsDevice.BlendState = BlendState.Opaque;
						GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, OffsetVPC, 0, 2);
					}
				}
			}
		}

		private void SetOffsetVerts(Vector3 pos)
		{
			// The translation maps the template into OffsetVerts, and the loop copies those points
			// into the vertex array that is drawn. The buffer upload happens only after device
			// content is lost.
			Matrix translation = Matrix.CreateTranslation(pos);
			Vector3.Transform(OriginalOffsetVerts, ref translation, OffsetVerts);
			for (int i = 0; i < OffsetVerts.Length; i++)
			{
				OffsetVPC[i].Position = OffsetVerts[i];
			}
			if (offsetBuffer.IsContentLost)
			{
				offsetBuffer.SetData(OffsetVPC);
			}
		}

		private void SetCrosshairPosition(Vector3 pos)
		{
			// Same scheme as SetOffsetVerts, applied to all 12 crosshair vertices and vbuffer.
			Matrix translation = Matrix.CreateTranslation(pos);
			Vector3.Transform(OriginalMarkerVerts, ref translation, MarkerVerts);
			for (int i = 0; i < MarkerVerts.Length; i++)
			{
				MarkerVPC[i].Position = MarkerVerts[i];
			}
			if (vbuffer.IsContentLost)
			{
				vbuffer.SetData(MarkerVPC);
			}
		}
	}
}
