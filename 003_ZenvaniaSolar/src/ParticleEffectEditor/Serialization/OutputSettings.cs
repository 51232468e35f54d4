using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
 
using Zenvania.Solar.ParticleEffectEditor.Serialization;
using Zenvania.Solar.ParticleEngine;
using Zenvania.Solar.ParticleEngine.Emitters;

namespace Zenvania.Solar.ParticleEffectEditor.Serialization
{ 
    /// <summary>
    /// Mutable struct: assigning it or passing it by value copies every field, so edits made to a
    /// copy never reach the original record.
    /// </summary>
    public struct OutputSettings
    {
        #region World Setup

        /// <summary>
        /// TextureName is copied to and from EmitterSettings; TextureFullName is touched by neither
        /// conversion method, so it keeps whatever the editor last set.
        /// </summary>
        public string TextureName;

        // Set in editor
        public string TextureFullName;

        #endregion
        #region General Settings

        public string EmitterName;

        public bool Enabled;

        public Zenvania.Solar.ParticleEngine.Emitters.EmitterType EmitterType;

        public uint MaxParticles;

        #endregion
        #region Timing Settings

        public float ParticlesPerSecond;

        /// <summary>
        /// How long the emitter lives
        /// 0 = forever
        /// </summary>
        public TimeSpan Duration;

        /// <summary>
        /// The emitters duration can randomize, to prevent all the emitters from being in lock
        /// step.
        /// </summary>
        public float DurationRandomness;

        #endregion
        #region Velocity Settings

        // Emitter's velocity sensitivity
        public float EmitterVelocitySensitivity;

        // Initial horizontal velocity
        public float MinHorizontalVelocity;

        public float MaxHorizontalVelocity;

        // Initial vertical velocity
        public float MinVerticalVelocity;

        public float MaxVerticalVelocity;

        /// <summary>
        /// Applied to each particle every frame, added to direction and speed
        /// </summary>
        public Vector3 Gravity;
        
        // Multiplier speed updates
        public float EndVelocity;

        #endregion
        #region Color Settings

        public Color MinColor;


        public Color MaxColor;

        #endregion
        #region Rotation Settings

        public float MinRotateSpeed;

        public float MaxRotateSpeed;

        #endregion
        #region Size Settings

        public float MinStartSize;

        public float MaxStartSize;

        public float MinEndSize;

        public float MaxEndSize;

        #endregion

        #region Emitter Type Settings

        public EmitterTypeSettings EmitterTypeSettings;

        #endregion

        #region Alpha settings

        /// <summary>
        /// Position offset in the world, applied at the end
        /// </summary>
        public Vector3 Offset;

        /// <summary>
        /// Determines how the color of new overlaps are built
        /// </summary>
        public Blend ColorSourceBlend;
        public Blend ColorDestinationBlend;

        /// <summary>
        /// How the colors and alphas are blended together
        /// </summary>
        public BlendFunction ColorBlendFunction;

        /// <summary>
        /// Determines how the alpha of new overlaps are built
        /// </summary>
        public Blend AlphaSourceBlend;
        public Blend AlphaDestinationBlend;

        
        /// <summary>
        /// How the colors and alphas are blended together
        /// </summary>
        public BlendFunction AlphaBlendFunction;

        /// <summary>
        /// Sets and returns a blend factor color to use with BlendFactor.
        /// </summary>
        public Color BlendFactor;


        #endregion

        #region Helper methods

        /// <summary>
        /// For the editor, we want to graphically display all attributes associated with a particle emitter.
        /// However, the Emitter only holds the Settings and the current state of the emitter. We need all the
        /// information however, so hold both sets of information.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="ets"></param>
        public void AssignSettings(EmitterSettings s, EmitterTypeSettings ets, Emitter e)
        {
            // Overwrites every field except TextureFullName, so any other value set earlier in the
            // editor is lost.
            TextureName = s.TextureName;
            // EmitterName and Enabled are read from the live emitter, not from s. On the way back
            // Enabled goes into EmitterSettings, while EmitterName is written nowhere, so callers
            // must keep the name themselves.
            EmitterName = e.EmitterName;
            Enabled = e.Enabled;
            // EmitterType duplicates the type held in EmitterTypeSettings.
            // ConvertToEmitterSettings never reads this field, so changing only EmitterType has no
            // effect on its result.
            EmitterType = ets.EmitterType;
            MaxParticles = s.MaxParticles;
            ParticlesPerSecond = s.ParticlesPerSecond;
            Duration = s.Duration;
            DurationRandomness = s.DurationRandomness;
            EmitterVelocitySensitivity = s.EmitterVelocitySensitivity;
            MinHorizontalVelocity = s.MinHorizontalVelocity;
            MaxHorizontalVelocity = s.MaxHorizontalVelocity;
            MinVerticalVelocity = s.MinVerticalVelocity;
            MaxVerticalVelocity = s.MaxVerticalVelocity;
            Gravity = s.Gravity;
            EndVelocity = s.EndVelocity;
            MinColor = s.MinColor;
            MaxColor = s.MaxColor;
            MinRotateSpeed = s.MinRotateSpeed;
            MaxRotateSpeed = s.MaxRotateSpeed;
            MinStartSize = s.MinStartSize;
            MaxStartSize = s.MaxStartSize;
            MinEndSize = s.MinEndSize;
            MaxEndSize = s.MaxEndSize;

            // Stored as a whole; the type-specific values are edited through this member and
            // handed back unchanged by ConvertToEmitterSettings.
            EmitterTypeSettings = ets;

            AlphaSourceBlend = s.AlphaSourceBlend;
            AlphaDestinationBlend = s.AlphaDestinationBlend;
            AlphaBlendFunction = s.AlphaBlendFunction;
            BlendFactor = s.BlendFactor;
            ColorBlendFunction = s.ColorBlendFunction;
            ColorDestinationBlend = s.ColorDestinationBlend;
            ColorSourceBlend = s.ColorSourceBlend;
            Offset = s.Offset;
            
        }

        /// <summary>
        /// To make it easier to load, create a method that converts back to an Emitter setting, since the ParticleEngine
        /// is supposed focused on highly optimized game logic, vs flexibility.
        /// </summary>
        /// <returns></returns>
        public void ConvertToEmitterSettings(out EmitterSettings s, out EmitterTypeSettings ets)
        {
            // Initialize the emitter with our max particle count
            s = new EmitterSettings(MaxParticles);
            // MaxParticles reaches the result only through the constructor above; no assignment
            // below sets it, so it fixes the capacity at creation.
            s.TextureName = TextureName;
            ets = EmitterTypeSettings;
            s.ParticlesPerSecond = ParticlesPerSecond;
            s.Duration = Duration;
            s.DurationRandomness = DurationRandomness;
            s.EmitterVelocitySensitivity = EmitterVelocitySensitivity;
            s.MinHorizontalVelocity = MinHorizontalVelocity;
            s.MaxHorizontalVelocity = MaxHorizontalVelocity;
            s.MinVerticalVelocity = MinVerticalVelocity;
            s.MaxVerticalVelocity = MaxVerticalVelocity;
            s.Gravity = Gravity;
            s.EndVelocity = EndVelocity;
            s.MinColor = MinColor;
            s.MaxColor = MaxColor;
            s.MinRotateSpeed = MinRotateSpeed;
            s.MaxRotateSpeed = MaxRotateSpeed;
            s.MinStartSize = MinStartSize;
            s.MaxStartSize = MaxStartSize;
            s.MinEndSize = MinEndSize;
            s.MaxEndSize = MaxEndSize;
            // Enabled is written into the settings here, although AssignSettings took it from the
            // emitter rather than from s.
            s.Enabled = Enabled;

            s.AlphaSourceBlend = AlphaSourceBlend;
            s.AlphaDestinationBlend = AlphaDestinationBlend;
            s.AlphaBlendFunction = AlphaBlendFunction;
            s.BlendFactor = BlendFactor;
            s.ColorBlendFunction = ColorBlendFunction;
            s.ColorDestinationBlend = ColorDestinationBlend;
            s.ColorSourceBlend = ColorSourceBlend;
            s.Offset = Offset;
        }

        #endregion
    }
}
