using Microsoft.Xna.Framework;
using System;

namespace Zenvania.Utils
{
    public enum CameraType
    {
        PlayerCamera,
        ThirdPersonCamera
    }

    public class Camera
    {
        Vector3 _cameraPosition;
        /// <summary>
        /// The position of the camera
        /// </summary>
        public Vector3 Position
        {
            get { return _cameraPosition; }
            set { _cameraPosition = value; }
        }

        Vector3 _cameraTarget;
        /// <summary>
        /// The target, or look at position of the camera
        /// </summary>
        public Vector3 Target
        {
            get { return _cameraTarget; }
            set { _cameraTarget = value; }
        }

        Vector3 _upDirection;
        /// <summary>
        /// The normalized up direction of the camera
        /// </summary>
        public Vector3 UpDirection //Up direction of the camera, defaults to (0, 1, 0)
        {
            get { return _upDirection; }
            set { _upDirection = value; }
        }
        /// <summary>
        /// The near extent of the view frustum. Objects closer than this 
        /// value will be clipped. Limited to a minimum of 1.
        /// </summary>
        float _nearPlane;
        public float NearPlane
        {
            get { return _nearPlane; }
            // NearPlane and FarPlane setters do not rebuild the projection either.
            set { _nearPlane = Math.Max(1f, value); }
        }

        /// <summary>
        /// The far extent of the view frustum. Objects farther away than 
        /// this value will be clipped. Limited to a minimum of 5.
        /// </summary>
        float _farPlane;
        public float FarPlane
        {
            get { return _farPlane; }
            set { _farPlane = Math.Max(5f, value); }
        }
        float _aspectRatio;
        /// <summary>
        /// The width-to-height aspect ratio. For best results, this 
        /// should be equal to the aspect ratio of your viewport.
        /// </summary>
        public float AspectRatio
        {
            get { return _aspectRatio; }
            set
            {
                _aspectRatio = value; UpdateProjectionMatrix(); //say the aspect ratio has changed, regen the projection matrix
            }
        }
        Vector2 _size;
        /// <summary>
        /// The size of the camera viewport
        /// </summary>
        public Vector2 ViewportSize
        {
            get { return _size; }
            // Sets the aspect ratio directly without rebuilding the projection, unlike the
            // AspectRatio setter. A zero Y gives infinity, or NaN when X is also zero.
            set { _size = value; _aspectRatio = _size.X / _size.Y; }
        }
        float _fieldOfView;
        /// <summary>
        /// The field of view of the camera in radians. Adjusting this can 
        /// provide telephoto and wide-angle capabilities. Values range 
        /// from 0 (exclusive) to pi (exclusive). 
        /// </summary>
        public float FieldOfView
        {
            get
            {
                return _fieldOfView;
            }
            set
            {
                // Does not rebuild the projection. Call UpdateMatricies after changing it.
                _fieldOfView = value;
            }
        }

        string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
            }
        }
        //Matricies for camera view and projection
        private Matrix _view, _proj, _viewproj;
        /// <summary>
        /// The matrix that transforms 3D world cordinates to 2D viewport cordinates
        /// </summary>
        public Matrix ViewProjMatrix
        {
            get
            {
                return _viewproj;
            }
        }
        /// <summary>
        /// The view matrix
        /// </summary>
        public Matrix ViewMatrix
        {
            get { return _view; }
        }
        /// <summary>
        /// The projection matrix
        /// </summary>
        public Matrix ProjectionMatrix
        {
            get { return _proj; }
        }
        public Camera(Vector2 vportSize, string cameraName)
        {
            // No setter here builds the projection. The view, projection and combined matrices
            // stay at their default values until UpdateMatricies or a move call runs. The
            // projection is only built once UpdateMatricies or the AspectRatio setter runs.
            this.Position = new Vector3(0, 0, -30);
            this.Target = Vector3.Zero;
            this.ViewportSize = vportSize;
            this.NearPlane = 1;
            this.FarPlane = 1000;
            this.FieldOfView = MathHelper.ToRadians(45);
            this.Name = cameraName;
            _upDirection = Vector3.Up;
        }
        /// <summary>
        /// Strafes the camera right
        /// </summary>
        public void StrafeCameraRight()
        {
            StrafeCameraRight(1);
        }
        public void StrafeCameraRight(float multiplier)
        {
            // Turns the view direction a quarter turn about world Y. Only its horizontal part is
            // turned; its vertical part is kept. A steep view therefore gives a tilted strafe, and
            // a straight up or down view moves the camera along the view itself.
            Matrix cameraRotation = Matrix.CreateRotationY(MathHelper.ToRadians(270f));
            
            Vector3 cameraVec = (_cameraTarget - _cameraPosition);
            
            Vector3.Transform(ref cameraVec, ref cameraRotation, out cameraVec);
            
            // After normalizing, the camera moves exactly multiplier units. The result is NaN if
            // the position equals the target.
            cameraVec.Normalize();
            
            cameraVec *= multiplier;

            // Moves position and target together, so the view direction is unchanged.
            MoveCameraAndLookat(cameraVec);
        }
        /// <summary>
        /// Strafes the camera left
        /// </summary>
        public void StrafeCameraLeft()
        {
            StrafeCameraLeft(1);
        }
        public void StrafeCameraLeft(float multiplier)
        {
            // Same as StrafeCameraRight, turned the opposite way about world Y.
            Matrix cameraRotation = Matrix.CreateRotationY(MathHelper.ToRadians(90f));
            
            Vector3 cameraVec = (_cameraTarget - _cameraPosition);
            
            Vector3.Transform(ref cameraVec, ref cameraRotation, out cameraVec);
            
            cameraVec.Normalize();
            
            cameraVec *= multiplier;

            MoveCameraAndLookat(cameraVec);
        }
        /// <summary>
        /// Moves the camera and it's lookat direction
        /// </summary>
        /// <param name="direction">the direction that the camera will be moved in</param>
        public void MoveCameraAndLookat(Vector3 direction)
        {
            this._cameraPosition += direction;
            this._cameraTarget += direction;
            UpdateViewMatrix();
        }
        /// <summary>
        /// Rotates the camera around the lookat
        /// </summary>
        /// <param name="rot2d">The angle in degrees including the x and y components</param>
        public void RotateCameraAroundLookAt(Vector2 rot2d)
        {
            // Applies the X rotation first, then the Y rotation, to the offset from the target, so
            // the camera keeps its distance from the target. Both angles are in degrees.
            Matrix cameraMatrix = Matrix.CreateRotationX(MathHelper.ToRadians(rot2d.X)) * Matrix.CreateRotationY(MathHelper.ToRadians(rot2d.Y));
            
            Vector3 cameraVec = (_cameraPosition - _cameraTarget);
            
            Vector3.Transform(ref cameraVec, ref cameraMatrix, out cameraVec);
            
            Vector3 testVec = (cameraVec + _cameraTarget); //Used for specific conditions

            #region conditions to avoid collapsing the I matrix
            // Rejects the whole step if, on any axis, the camera would reach or cross the target's
            // coordinate. An axis where the camera already equals the target is never checked.
            // From the default position (0, 0, -30) only Z counts, so orbiting stays on the -Z
            // side of the target.
            if (
                //Ensures that the camera position and test position don't pass the camera target on any and all axis if the camera position hasn't yet passed that axis...
                (_cameraPosition.X < _cameraTarget.X && testVec.X >= _cameraTarget.X) ||
                (_cameraPosition.Y < _cameraTarget.Y && testVec.Y >= _cameraTarget.Y) ||
                (_cameraPosition.Z < _cameraTarget.Z && testVec.Z >= _cameraTarget.Z) ||
                //Here the camera position and test position start on opposite sides of the camera target, but both are behind it on the same axis on which they both start on
                (_cameraPosition.X > _cameraTarget.X && testVec.X <= _cameraTarget.X) ||
                (_cameraPosition.Y > _cameraTarget.Y && testVec.Y <= _cameraTarget.Y) ||
                (_cameraPosition.Z > _cameraTarget.Z && testVec.Z <= _cameraTarget.Z)
               )
            {
                // The position and view matrix are left unchanged.
                return; //Fail silently
            }
            #endregion
            
            this._cameraPosition = testVec;

            UpdateViewMatrix();
        }
        /// <summary>
        /// Rotates the view while the camera stays in place
        /// </summary>
        /// <param name="rot">The angle in degrees including the x and y components</param>
        public void RotateView(Vector2 rot)
        {
            Matrix cameraMatrix = Matrix.CreateRotationX(MathHelper.ToRadians(rot.X)) * Matrix.CreateRotationY(MathHelper.ToRadians(rot.Y));
            
            Vector3 cameraVec = (_cameraTarget - _cameraPosition);
            
            Vector3.Transform(ref cameraVec, ref cameraMatrix, out cameraVec);

            // Only the target moves. The view length stays the same, so ZoomCamera's step size is
            // unaffected.
            this._cameraTarget = _cameraPosition + cameraVec;
            UpdateViewMatrix();
        }
        /// <summary>
        /// Zooms the camera in an out
        /// </summary>
        /// <param name="multiplier">The amount by which the distance from the lookat is multiplied</param>
        public void ZoomCamera(float multiplier)
        {
            // The step is a fixed distance along the view direction, not a factor. From 30 units
            // away, a multiplier of 10 leaves 20 units and -10 leaves 40. If the position equals
            // the target, Normalize yields NaN.
            Vector3 cameraVec = _cameraTarget - _cameraPosition;
                
            cameraVec.Normalize();

            Vector3 testVec = (_cameraPosition + (cameraVec * multiplier));


            //Ensures that the zoom will not place the camera inside or through the camera target

            #region conditions to avoid collapsing the I matrix
            
            if (
                testVec == _cameraTarget ||
                //Ensures that the camera position and test position don't pass the camera target on any and all axis if the camera position hasn't yet passed that axis...
                (_cameraPosition.X < _cameraTarget.X && testVec.X > _cameraTarget.X) ||
                (_cameraPosition.Y < _cameraTarget.Y && testVec.Y > _cameraTarget.Y) ||
                (_cameraPosition.Z < _cameraTarget.Z && testVec.Z > _cameraTarget.Z) ||
                //Here the camera position and test position start on opposite sides of the camera target, but both are behind it on the same axis on which they both start on
                (_cameraPosition.X > _cameraTarget.X && testVec.X < _cameraTarget.X) ||
                (_cameraPosition.Y > _cameraTarget.Y && testVec.Y < _cameraTarget.Y) ||
                (_cameraPosition.Z > _cameraTarget.Z && testVec.Z < _cameraTarget.Z)
               )
            {
                return; //Fail silently
            }
            #endregion

            _cameraPosition += (cameraVec * multiplier);
            
            UpdateViewMatrix();
        }
        public void UpdateMatricies()
        {
            // Rebuilds view before projection. UpdateProjectionMatrix may be skipped, so the view
            // must already be current when the combined matrix is formed.
            UpdateViewMatrix();
            UpdateProjectionMatrix();
        }
        /// <summary>
        /// Updates the view matrix of the camera
        /// </summary>
        private void UpdateViewMatrix()
        {
            // An up direction parallel to the view direction gives a degenerate view matrix.
            Matrix.CreateLookAt(ref _cameraPosition, ref _cameraTarget, ref _upDirection, out _view);
            UpdateViewProjMatrix();
        }
        /// <summary>
        /// Updates the projection matrix of the camera
        /// </summary>
        private void UpdateProjectionMatrix()
        {
            // If any value is not positive, the previous projection and combined matrix are kept
            // silently.
            if (_nearPlane > 0 && _farPlane > 0 && _aspectRatio > 0 && _fieldOfView > 0)
            {
                Matrix.CreatePerspectiveFieldOfView(_fieldOfView, _aspectRatio, _nearPlane, _farPlane, out _proj);
                UpdateViewProjMatrix();
            }
        }
        /// <summary>
        /// Updates the view projection for the camera, the product of the two
        /// cameras view and projection matricies. 
        /// </summary>
        private void UpdateViewProjMatrix()
        {
            // XNA uses row vectors, so the view must come first: a point is transformed by view,
            // then by projection.
            Matrix.Multiply(ref _view, ref _proj, out _viewproj); //Proper order of multiplication found on the xna forums
        }
    }
}
