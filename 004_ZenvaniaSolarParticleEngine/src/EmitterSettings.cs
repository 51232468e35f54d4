using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Zenvania.Solar.ParticleEngine
{
    /// <summary>
    /// What an emitter and its particle system are made from. The particle system hands these values
    /// to the particle effect, which moves, sizes, turns and colours each particle from its age.
    /// </summary>
    public class EmitterSettings
    {
        readonly uint _maxParticles;

        /// <summary>
        /// The capacity is fixed here. Effect files do not carry the fades, so they start at one
        /// second each: a particle lives FadeIn + FadeOut seconds.
        /// </summary>
        public EmitterSettings(uint maxParticles)
        {
            _maxParticles = maxParticles;
        }

        public uint MaxParticles { get { return _maxParticles; } }

        public string TextureName = "";
        public string EmitterName = "";
        public bool Enabled = true;
        public float ParticlesPerSecond;

        /// <summary>
        /// The emitter's life; zero never ends it. DurationRandomness lengthens each emitter's life
        /// by up to that fraction, so emitters do not run in lock step.
        /// </summary>
        public TimeSpan Duration;
        public float DurationRandomness;

        public float EmitterVelocitySensitivity;
        public float MinHorizontalVelocity;
        public float MaxHorizontalVelocity;
        public float MinVerticalVelocity;
        public float MaxVerticalVelocity;

        public Vector2 MinVelocity { get { return new Vector2(MinHorizontalVelocity, MinVerticalVelocity); } }
        public Vector2 MaxVelocity { get { return new Vector2(MaxHorizontalVelocity, MaxVerticalVelocity); } }

        /// <summary>
        /// The velocity at the end of a particle's life, as a multiple of its start velocity.
        /// </summary>
        public float EndVelocity = 1;
        public Vector3 Gravity;

        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        /// <summary>
        /// Seconds of fading in, then out; each multiplier scales its fade.
        /// </summary>
        public float FadeIn = 1;
        public float FadeOut = 1;
        public float FadeMultiplierIn = 1;
        public float FadeMultiplierOut = 1;

        public float MinRotateSpeed;
        public float MaxRotateSpeed;
        /// <summary>
        /// The spread of a particle's start angle, in degrees.
        /// </summary>
        public int RotationVariation;

        public float MinStartSize = 1;
        public float MaxStartSize = 1;
        public float MinEndSize = 1;
        public float MaxEndSize = 1;

        /// <summary>
        /// The emitter's place relative to its collection's position.
        /// </summary>
        public Vector3 Offset;

        public Blend ColorSourceBlend = Blend.SourceAlpha;
        public Blend ColorDestinationBlend = Blend.InverseSourceAlpha;
        public BlendFunction ColorBlendFunction = BlendFunction.Add;
        public Blend AlphaSourceBlend = Blend.SourceAlpha;
        public Blend AlphaDestinationBlend = Blend.InverseSourceAlpha;
        public BlendFunction AlphaBlendFunction = BlendFunction.Add;
        public Color BlendFactor = Color.White;

        /// <summary>
        /// While UseBlackHole is on, a point that pulls every particle toward it with
        /// BlackHole_Strength; RadialGravity speeds each particle up along its own direction of travel.
        /// </summary>
        public bool UseBlackHole;
        public Vector3 BlackHole_Position;
        public float BlackHole_Strength;
        public float RadialGravity;
    }
}
