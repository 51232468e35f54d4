/*
 * A look-at camera that stores position, target and up vector together with the projection
 * settings, and caches the view, projection and view-projection matrices. Setting the position,
 * target, field of view, near plane or far plane only stores the value, so callers must run
 * UpdateMatricies afterwards. Setting AspectRatio rebuilds the projection at once, and the strafe,
 * orbit, rotate and zoom methods rebuild the view. Every rebuild of either matrix recomputes
 * ViewProjMatrix.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Zenvania.Solar.ParticleEngineTest
{
	class Camera
	{
		private Vector3 _cameraPosition;
		private Vector3 _cameraTarget;
		private Vector3 _upDirection;

		private float _nearPlane;
		private float _farPlane;

		private Vector2 _size;

		private float _fieldOfView;
		private float _aspectRatio;

		private string _name;

		private Matrix _view;
		private Matrix _proj;
		private Matrix _viewproj;

		public Vector3 Position { get { return _cameraPosition; } set { _cameraPosition = value; } }
		public Vector3 Target { get { return _cameraTarget; } set { _cameraTarget = value; } }
		/// <summary>
		/// Clamped to at least 1: setting 0.1 stores 1.
		/// </summary>
		public float NearPlane { get { return _nearPlane; } set { _nearPlane = Math.Max(1.0f, value); } }
		/// <summary>
		/// Clamped to at least 5: setting 2 stores 5.
		/// </summary>
		public float FarPlane { get { return _farPlane; } set { _farPlane = Math.Max(5.0f, value); } }
		/// <summary>
		/// This stores width / height, e.g. 800 by 600 gives 1.33, and does not rebuild the
		/// projection.
		/// </summary>
		public Vector2 ViewportSize { get { return _size; } set { _size = value; _aspectRatio = _size.X / _size.Y; } }
		/// <summary>
		/// In degrees; converted to radians when the projection is built.
		/// </summary>
		public float FieldOfView { get { return _fieldOfView; } set { _fieldOfView = value; } }
		public string Name { get { return _name; } set { _name = value; } }
		public Vector3 UpDirection { get { return _upDirection; } set { _upDirection = value; } }
		/// <summary>
		/// The projection is rebuilt from the current fields. In an object initializer, this runs
		/// before the later properties are assigned, so UpdateMatricies is still needed afterwards.
		/// </summary>
		public float AspectRatio { get { return _aspectRatio; } set { _aspectRatio = value; UpdateProjectionMatrix(); } }

		public Matrix ViewProjMatrix { get { return _viewproj; } }
		public Matrix ViewMatrix { get { return _view; } }
		public Matrix ProjectionMatrix { get { return _proj; } }

		/// <summary>
		/// All three matrices stay at their default values until UpdateMatricies runs. The aspect
		/// ratio comes from vportSize through the ViewportSize setter.
		/// </summary>
		public Camera(Vector2 vportSize, string cameraName)
		{
			this.Position = new Vector3(0, 0, -30);
			this.Target = Vector3.Zero;

			this.ViewportSize = vportSize;
			this.NearPlane = 1.0f;
			this.FarPlane = 1000.0f;
			this.FieldOfView = 45.0f;
			this.Name = cameraName;

			_upDirection = Vector3.Up;
		}

		public void StrafeCameraRight()
		{
			StrafeCameraRight(1f);
		}

		/// <summary>
		/// Turns the look vector 270° about Y and moves the camera by it. From (0, 0, -30) looking
		/// at the origin, the look vector (0, 0, 30) becomes (-30, 0, 0), so both position and
		/// target shift by (-1, 0, 0) times multiplier.
		/// </summary>
		public void StrafeCameraRight(float multiplier)
		{
			Matrix rotateObject = Matrix.CreateRotationY(MathHelper.ToRadians(270));
			Vector3 cameraLookat = this._cameraTarget - this.Position;
			Vector3.Transform(ref cameraLookat, ref rotateObject, out cameraLookat);
			cameraLookat.Normalize();
			cameraLookat = cameraLookat * multiplier;
			MoveCameraAndLookat(cameraLookat);
		}

		public void StrafeCameraLeft()
		{
			StrafeCameraLeft(1f);
		}

		public void StrafeCameraLeft(float multiplier)
		{
			Matrix rotateObject = Matrix.CreateRotationY(MathHelper.ToRadians(90));
			Vector3 cameraLookat = this._cameraTarget - this.Position;
			Vector3.Transform(ref cameraLookat, ref rotateObject, out cameraLookat);
			cameraLookat.Normalize();
			cameraLookat = cameraLookat * multiplier;
			MoveCameraAndLookat(cameraLookat);
		}

		/// <summary>
		/// Position and target move together, so the viewing direction stays the same.
		/// </summary>
		public void MoveCameraAndLookat(Vector3 direction)
		{
			this._cameraPosition += direction;
			this._cameraTarget += direction;
			UpdateViewMatrix();
		}

		/// <summary>
		/// Defaults to the Y axis for Up
		/// </summary>
		public void RotateCameraAroundLookAt(Vector2 rot2d)
		{
			// Orbits the position around the target: the offset from the target is rotated about X
			// and then about Y, by angles given in degrees.
			Matrix rotateObject = Matrix.CreateRotationX(MathHelper.ToRadians(rot2d.X)) * Matrix.CreateRotationY(MathHelper.ToRadians(rot2d.Y));

			Vector3 cameraLookat = this._cameraPosition - this._cameraTarget;
			Vector3.Transform(ref cameraLookat, ref rotateObject, out cameraLookat);
			Vector3 cameraNext = cameraLookat + this._cameraTarget;

			// Refuses the step if, on any axis where the position differs from the target, the new
			// position would reach or pass the target's coordinate. A single large orbit step can
			// therefore be rejected even though the camera never meets the target.
			if (((this._cameraPosition.X < this._cameraTarget.X) && (cameraNext.X >= this._cameraTarget.X)) ||
				((this._cameraPosition.Y < this._cameraTarget.Y) && (cameraNext.Y >= this._cameraTarget.Y)) ||
				((this._cameraPosition.Z < this._cameraTarget.Z) && (cameraNext.Z >= this._cameraTarget.Z)) ||
				((this._cameraPosition.X > this._cameraTarget.X) && (cameraNext.X <= this._cameraTarget.X)) ||
				((this._cameraPosition.Y > this._cameraTarget.Y) && (cameraNext.Y <= this._cameraTarget.Y)) ||
				((this._cameraPosition.Z > this._cameraTarget.Z) && (cameraNext.Z <= this._cameraTarget.Z)))
			{
				return;
			}
			this._cameraPosition = cameraNext;
			UpdateViewMatrix();
		}

		public void RotateView(Vector2 rot)
		{
			// The opposite of orbiting: the position stays fixed and the target turns around it.
			Matrix rotateObject = Matrix.CreateRotationX(MathHelper.ToRadians(rot.X)) * Matrix.CreateRotationY(MathHelper.ToRadians(rot.Y));

			Vector3 cameraLookat = this._cameraTarget - this._cameraPosition;
			Vector3.Transform(ref cameraLookat, ref rotateObject, out cameraLookat);
			this._cameraTarget = cameraLookat + this._cameraPosition;
			UpdateViewMatrix();
		}

		/// <summary>
		/// Moves along the unit look direction; a positive multiplier moves toward the target. From
		/// (0, 0, -30) looking at the origin, 5 moves the camera to (0, 0, -25), 30 lands exactly
		/// on the target and is refused, and 31 passes it and is refused by the axis checks.
		/// </summary>
		public void ZoomCamera(float multiplier)
		{
			Vector3 cameraLookat = this._cameraTarget - this._cameraPosition;
			cameraLookat.Normalize();
			Vector3 cameraNext = this._cameraPosition + cameraLookat * multiplier;

			if (cameraNext == this._cameraTarget)
			{
				return;
			}

			if (((this._cameraPosition.X < this._cameraTarget.X) && (cameraNext.X > this._cameraTarget.X)) ||
				((this._cameraPosition.Y < this._cameraTarget.Y) && (cameraNext.Y > this._cameraTarget.Y)) ||
				((this._cameraPosition.Z < this._cameraTarget.Z) && (cameraNext.Z > this._cameraTarget.Z)) ||
				((this._cameraPosition.X > this._cameraTarget.X) && (cameraNext.X < this._cameraTarget.X)) ||
				((this._cameraPosition.Y > this._cameraTarget.Y) && (cameraNext.Y < this._cameraTarget.Y)) ||
				((this._cameraPosition.Z > this._cameraTarget.Z) && (cameraNext.Z < this._cameraTarget.Z)))
			{
				return;
			}

			this._cameraPosition += cameraLookat * multiplier;
			UpdateViewMatrix();
		}

		/// <summary>
		/// Required after changing any setting other than AspectRatio.
		/// </summary>
		public void UpdateMatricies()
		{
			UpdateViewMatrix();
			UpdateProjectionMatrix();
		}

		private void UpdateViewMatrix()
		{
			Matrix.CreateLookAt(ref _cameraPosition, ref _cameraTarget, ref _upDirection, out _view);
			UpdateViewProjMatrix();
		}

		private void UpdateProjectionMatrix()
		{
			// When a value is not positive, the previous projection is kept. The setters keep the
			// near and far planes positive, so only the aspect ratio and field of view can fail
			// this test.
			if ((_nearPlane > 0) && (_farPlane > 0) && (_aspectRatio > 0) && (_fieldOfView > 0))
			{
				Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(_fieldOfView), _aspectRatio, _nearPlane, _farPlane, out _proj);
				UpdateViewProjMatrix();
			}
		}

		private void UpdateViewProjMatrix()
		{
			// Multiplies view by projection, the order that XNA's row-vector transforms require.
			Matrix.Multiply(ref _view, ref _proj, out _viewproj);
		}
	}
}
