using Microsoft.Xna.Framework;

namespace Zenvania.Solar.ParticleEngine.Emitters
{
    /// <summary>
    /// The shape settings of an emitter; each kind of emitter has its own.
    /// </summary>
    public class EmitterTypeSettings
    {
        public EmitterTypeSettings(EmitterType emitterType)
        {
            EmitterType = emitterType;
        }

        public EmitterType EmitterType { get; private set; }
    }

    public class PointEmitterTypeSettings : EmitterTypeSettings
    {
        /// <summary>
        /// Sends each particle in a random direction on the ellipse of the horizontal and vertical
        /// speeds, instead of taking the two velocity ranges apart.
        /// </summary>
        public bool EllipticalVelocity = true;

        public PointEmitterTypeSettings() : base(EmitterType.Point) { }
    }

    public class CircleEmitterTypeSettings : EmitterTypeSettings
    {
        public float Radius;
        public bool RadiateOutward;
        /// <summary>
        /// The arc particles start on, in radians; equal angles give the whole circle.
        /// </summary>
        public float StartAngle;
        public float EndAngle;

        public CircleEmitterTypeSettings(float radius, bool radiateOutward) : base(EmitterType.Circle)
        {
            Radius = radius;
            RadiateOutward = radiateOutward;
        }
    }

    public class LineEmitterTypeSettings : EmitterTypeSettings
    {
        public float LineLength;
        /// <summary>
        /// The line's turn about its centre, in radians.
        /// </summary>
        public float Rotation;
        public bool PerpendicularVelocity;

        public LineEmitterTypeSettings(float lineLength, float rotation, bool perpendicularVelocity) : base(EmitterType.Line)
        {
            LineLength = lineLength;
            Rotation = rotation;
            PerpendicularVelocity = perpendicularVelocity;
        }
    }

    public class RectangleEmitterTypeSettings : EmitterTypeSettings
    {
        public RectangleF Rectangle { get; set; }

        /// <summary>
        /// The rotation of Rotation about Z, kept for the emitter to transform by.
        /// </summary>
        public Matrix mRot = Matrix.Identity;

        float _rotation;
        /// <summary>
        /// The rectangle's turn about its centre, in radians.
        /// </summary>
        public float Rotation
        {
            get { return _rotation; }
            set { _rotation = value; mRot = Matrix.CreateRotationZ(value); }
        }

        public bool CreateOnEdge;
        public bool RotateVelocity;
        public bool RadiateOutward;

        public RectangleEmitterTypeSettings(RectangleF rectangle, float rotation, bool rotateVelocity) : base(EmitterType.Rectangle)
        {
            Rectangle = rectangle;
            Rotation = rotation;
            RotateVelocity = rotateVelocity;
        }
    }

    /// <summary>
    /// A rectangle in the plane at depth Z, placed by its centre.
    /// </summary>
    public struct RectangleF
    {
        public float X, Y, Z, Width, Height;

        public RectangleF(Vector2 position, float z, Vector2 size)
        {
            X = position.X;
            Y = position.Y;
            Z = z;
            Width = size.X;
            Height = size.Y;
        }

        public Vector2 Position { get { return new Vector2(X, Y); } }
        public float HalfWidth { get { return Width * 0.5f; } }
        public float HalfHeight { get { return Height * 0.5f; } }
    }
}
