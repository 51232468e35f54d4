/*
 * Holds a perspective camera as a position, a look-at target and an up vector, and keeps view,
 * projection and combined view-projection matrices derived from them. The strafe, orbit, rotate
 * and zoom methods each change position or target and then rebuild the view matrix, which also
 * rebuilds the combined matrix from whatever projection is current. The projection is rebuilt only
 * when AspectRatio is set or UpdateMatricies is called, so changing NearPlane, FarPlane,
 * FieldOfView or ViewportSize leaves the matrices as they are until one of those runs. The
 * constructor builds no matrix, so all three read as zero until UpdateMatricies is called.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Zenvania.Solar.ParticleEngineTest
{
    public enum CameraType
    {
        PlayerCamera,
        ThirdPersonCamera
    }

    class Camera
    {
        #region Private Properties
        private Vector3 _cameraPosition;
        private Vector3 _cameraTarget;

        private Vector3 _upDirection;

        private float _nearPlane;
        private float _farPlane;
        private Vector2 _size;
        /// <summary>
        /// Vertical field of view in degrees; UpdateProjectionMatrix converts it to radians.
        /// </summary>
        private float _fieldOfView;
        private float _aspectRatio;
        private string _name;

        /// <summary>
        /// Cached matrices; since Matrix is a struct, the read-only properties below hand out
        /// copies, and _viewproj is always _view times _proj as of the last rebuild.
        /// </summary>
        private Matrix _view;
        private Matrix _proj;
        private Matrix _viewproj;
        #endregion

        #region Public Properties

        public Vector3 Position
        {
            get { return _cameraPosition; }
            set { _cameraPosition = value; }
        }

        public Vector3 Target
        {
            get { return _cameraTarget; }
            set { _cameraTarget = value; }
        }

        /// <summary>
        /// How close the scene can get to the camera
        /// [DEFAULT Min Value] 1.0f
        /// </summary>
        public float NearPlane
        {
            get { return _nearPlane; }
            // A value of 0.1 is raised to 1; the projection is not rebuilt here, so call
            // UpdateMatricies afterwards.
            set { _nearPlane = MathHelper.Max(1.0f,value); }
        }

        /// <summary>
        /// How far away the scene can go from the camera
        /// [DEFAULT Min Value] 5.0f
        /// </summary>
        public float FarPlane
        {
            get { return _farPlane; }
            set { _farPlane = MathHelper.Max(5.0f,value); }
        }

        public Vector2 ViewportSize
        {
            get { return _size; }
            set 
            { 
                _size = value;
                // The ratio is width over height, so an 800x600 viewport gives 1.33. A zero height
                // divides by zero and yields infinity or NaN.
                _aspectRatio = _size.X / _size.Y;
            }
        }

        public float FieldOfView
        {
            get { return _fieldOfView; }
            set { _fieldOfView = value; }
        }

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public Vector3 UpDirection
        {
            get { return _upDirection; }
            set { _upDirection = value; }
        }

        /// <summary>
        /// Unlike ViewportSize, setting this rebuilds the projection at once, provided all four
        /// projection inputs are positive.
        /// </summary>
        public float AspectRatio
        {
            get { return _aspectRatio; }
            set {
                _aspectRatio = value;
                UpdateProjectionMatrix();
            }
        }

        public Matrix ViewProjMatrix
        {
            get{ return _viewproj; }
        }

        public Matrix ViewMatrix
        {
            get{return _view;}
        }

        public Matrix ProjectionMatrix
        {
            get{return _proj;}
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a default Camera.
        /// </summary>
        /// <param name="vportSize">ViewportSize of the attached GraphicsDevice</param>
        /// <param name="cameraName">Name of this camera</param>
        public Camera(Vector2 vportSize,string cameraName)
        {
            // Starts 30 units along negative Z looking at the origin; none of these property sets
            // builds a matrix.
            this.Position = new Vector3(0.0f, 0.0f, -30.0f);
            this.Target = Vector3.Zero;
            this.ViewportSize = vportSize;
            this.NearPlane = 1.0f;
            this.FarPlane = 1000.0f;
            this.FieldOfView = 45.0f;
            this.Name = cameraName;
            this._upDirection = Vector3.Up;
        }

        #endregion

        #region Public Methods

        public void StrafeCameraRight()
        {
            StrafeCameraRight(1.0f);
        }

        /// <summary>
        /// Turns the look direction 270 degrees about the world Y axis, ignoring _upDirection, and
        /// moves position and target together by that unit vector times multiplier. From (0,0,-30)
        /// looking at the origin, (0,0,30) becomes (-30,0,0), then (-1,0,0), so multiplier 2 moves
        /// both by (-2,0,0). If position equals target the direction is zero and Normalize yields
        /// NaN.
        /// </summary>
        public void StrafeCameraRight(float multiplier)
        {
            Matrix rotMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(270));
            Vector3 translatedCamera = _cameraTarget - _cameraPosition;
            Vector3.Transform(ref translatedCamera,ref rotMatrix, out translatedCamera);

            
            //normalize this
            translatedCamera.Normalize();

            translatedCamera *= multiplier;
            
            MoveCameraAndLookat(translatedCamera);
        }

        public void StrafeCameraLeft()
        {
            StrafeCameraLeft(1.0f);
        }

        /// <summary>
        /// Same steps with a 90 degree turn, so the example above moves both points by (2,0,0)
        /// instead.
        /// </summary>
        public void StrafeCameraLeft(float multiplier)
        {
            Matrix rotMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(90));
            Vector3 translatedCamera = _cameraTarget - _cameraPosition;
            Vector3.Transform(ref translatedCamera, ref rotMatrix, out translatedCamera);

            //normalize this
            translatedCamera.Normalize();

            translatedCamera *= multiplier;

            MoveCameraAndLookat(translatedCamera);
        }

        /// <summary>
        /// Shifting both points by the same vector keeps the look direction and distance unchanged.
        /// </summary>
        public void MoveCameraAndLookat(Vector3 direction)
        {
            _cameraPosition += direction;
            _cameraTarget += direction;
            UpdateViewMatrix();
        }

        /// <summary>
        /// Orbits the position around a fixed target: the target-to-camera offset is rotated
        /// rot2d.X degrees about world X, then rot2d.Y degrees about world Y.
        /// </summary>
        public void RotateCameraAroundLookAt(Vector2 rot2d)
        {
            Matrix rot = Matrix.CreateRotationX(MathHelper.ToRadians(rot2d.X)) *
                Matrix.CreateRotationY(MathHelper.ToRadians(rot2d.Y));
            Vector3 translatedCamera = _cameraPosition - _cameraTarget;
            Vector3.Transform(ref translatedCamera, ref rot, out translatedCamera);
            Vector3 newValue = translatedCamera + _cameraTarget;
   
            // The move is dropped if on any axis the camera would reach or cross the target's
            // coordinate, keeping it on the same side per axis. From (0,0,-30) around the origin,
            // rot2d (0,90) gives (-30,0,0); Z goes from below 0 to 0, so nothing moves. An axis
            // where camera and target already match is never checked.
            if ((_cameraPosition.X < _cameraTarget.X && newValue.X >= _cameraTarget.X)
                || (_cameraPosition.Y < _cameraTarget.Y && newValue.Y >= _cameraTarget.Y)
                || (_cameraPosition.Z < _cameraTarget.Z && newValue.Z >= _cameraTarget.Z)
                || (_cameraPosition.X > _cameraTarget.X && newValue.X <= _cameraTarget.X)
                || (_cameraPosition.Y > _cameraTarget.Y && newValue.Y <= _cameraTarget.Y)
                || (_cameraPosition.Z > _cameraTarget.Z && newValue.Z <= _cameraTarget.Z)
                )
            {
                return;
            }

            _cameraPosition = newValue;
            UpdateViewMatrix();
        }

        /// <summary>
        /// Turns the look direction about the fixed position, so the target swings around the
        /// camera at the same distance.
        /// </summary>
        public void RotateView(Vector2 rot)
        {
            Matrix rotMat = Matrix.CreateRotationX(MathHelper.ToRadians(rot.X)) *
                Matrix.CreateRotationY(MathHelper.ToRadians(rot.Y));
            Vector3 translatedTarget = _cameraTarget - _cameraPosition;
            Vector3.Transform(ref translatedTarget, ref rotMat, out translatedTarget);

            _cameraTarget = translatedTarget + _cameraPosition;

            UpdateViewMatrix();
        }

        /// <summary>
        /// Moves only the position along the unit look direction; a positive multiplier goes toward
        /// the target, a negative one away with no limit.
        /// </summary>
        public void ZoomCamera(float multiplier)
        {
           Vector3 direction = _cameraTarget - _cameraPosition;
           direction.Normalize();
           Vector3 newPosition = _cameraPosition + (direction * multiplier);

           // Refused if the new position lands on the target or passes it on any axis; unlike the
           // orbit check, merely reaching one coordinate is allowed. From (0,0,-30) toward the
           // origin, 10 gives (0,0,-20), while 40 gives (0,0,10) and is refused.
           if (newPosition == _cameraTarget)
           {
               return;
           }
           else if ((_cameraPosition.X < _cameraTarget.X && newPosition.X > _cameraTarget.X)
                || (_cameraPosition.Y < _cameraTarget.Y && newPosition.Y > _cameraTarget.Y)
                || (_cameraPosition.Z < _cameraTarget.Z && newPosition.Z > _cameraTarget.Z)
                || (_cameraPosition.X > _cameraTarget.X && newPosition.X < _cameraTarget.X)
                || (_cameraPosition.Y > _cameraTarget.Y && newPosition.Y < _cameraTarget.Y)
                || (_cameraPosition.Z > _cameraTarget.Z && newPosition.Z < _cameraTarget.Z)
                )
           {
               return;
           }

           _cameraPosition += direction * multiplier;
           UpdateViewMatrix();

        }

        /// <summary>
        /// Updates both the View and Projection Matricies
        /// </summary>
        public void UpdateMatricies()
        {
            UpdateViewMatrix();
            UpdateProjectionMatrix();
        }
        #endregion



        #region Private Methods
        private void UpdateViewMatrix()
        {
            // A target equal to the position, or an up vector parallel to the look direction,
            // gives a view matrix with NaN entries.
            Matrix.CreateLookAt(ref _cameraPosition, ref _cameraTarget, ref _upDirection, out _view);
            UpdateViewProjMatrix();
        }

        private void UpdateProjectionMatrix()
        {
            // If any input is zero or negative, the previous projection stays and the combined
            // matrix is not recomputed here. With the constructor's values and an 800x600 viewport
            // this uses 45 degrees, 1.33, 1 and 1000.
            if (_nearPlane > 0.0 && _farPlane > 0.0 && _aspectRatio > 0.0 && _fieldOfView > 0.0)
            {
                _proj = Matrix.Identity *
                    Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(_fieldOfView), _aspectRatio, _nearPlane, _farPlane);
                UpdateViewProjMatrix();
            }
        }

        private void UpdateViewProjMatrix()
        {
            // View first, then projection, matching XNA's row-vector order, so world points
            // multiplied by this land in clip space.
            Matrix.Multiply(ref _view, ref _proj, out _viewproj);
        }

        #endregion
    }
}
