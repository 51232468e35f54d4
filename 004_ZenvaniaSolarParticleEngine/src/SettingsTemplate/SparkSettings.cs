using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Zenvania.Solar.ParticleEngine.SettingsTemplate
{
    /// <summary>
    /// Legacy settings class - kept for compatibility.
    /// </summary>
    [Obsolete]
    public static class SparkSettings
    {
        // Just some example settings. Adjust to your liking.

        /// <summary>
        /// Particle container capacity.
        /// </summary>
        public static uint MaxParticles = 2000;

        /// <summary>
        /// Texture asset path.
        /// </summary>
        public static string TextureName = "LensFlare";

        /// <summary>
        /// Emitter duration.
        /// </summary>
        public static TimeSpan Duration = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Starting horizontal velocity lower bound.
        /// </summary>
        public static float MinHorizontalVelocity = -2;

        /// <summary>
        /// Starting horizontal velocity upper bound.
        /// </summary>
        public static float MaxHorizontalVelocity = 2;

        /// <summary>
        /// Starting vertical velocity lower bound.
        /// </summary>
        public static float MinVerticalVelocity = 1;

        /// <summary>
        /// Starting vertical velocity upper bound.
        /// </summary>
        public static float MaxVerticalVelocity = 40;

        /// <summary>
        /// Gravity acceleration.
        /// </summary>
        public static Vector3 Gravity = new Vector3(0, -30, 0);

        /// <summary>
        /// Ending velocity factor.
        /// </summary>
        public static float EndVelocity = 1;

        /// <summary>
        /// Starting angular velocity lower bound.
        /// </summary>
        public static float MinRotateSpeed = -1;

        /// <summary>
        /// Starting angular velocity upper bound.
        /// </summary>
        public static float MaxRotateSpeed = 1;

        /// <summary>
        /// Starting scale factor lower bound.
        /// </summary>
        public static float MinStartSize = 10;

        /// <summary>
        /// Starting scale factor upper bound.
        /// </summary>
        public static float MaxStartSize = 10;

        /// <summary>
        /// Ending scale factor lower bound.
        /// </summary>
        public static float MinEndSize = 10;

        /// <summary>
        /// Ending scale factor upper bound.
        /// </summary>
        public static float MaxEndSize = 10;

        /// <summary>
        /// Starting color mask upper bound.
        /// </summary>
        public static Color MaxColor = Color.Orange;

        /// <summary>
        /// Starting color mask lower bound.
        /// </summary>
        public static Color MinColor = Color.Yellow;

        /// <summary>
        /// Creates an <see cref="EmitterSettings"/> instance with values from the static settings class.
        /// </summary>
        /// <param name="pSettings">Reference <see cref="EmitterSettings"/> instance.</param>
        public static void CreateSettings(out EmitterSettings pSettings)
        {
            // MaxParticles goes into the constructor rather than being assigned later, so the
            // container capacity is fixed when the instance is built; changing the static
            // afterwards does not affect settings already created.
            pSettings = new EmitterSettings(MaxParticles);
            // Every assignment below copies the current static values, so a caller that edits a
            // static field before this call changes every emitter created from then on.
            pSettings.TextureName = TextureName;
            pSettings.Duration = Duration;
            pSettings.MinHorizontalVelocity = MinHorizontalVelocity;
            pSettings.MaxHorizontalVelocity = MaxHorizontalVelocity;
            pSettings.MinVerticalVelocity = MinVerticalVelocity;
            pSettings.MaxVerticalVelocity = MaxVerticalVelocity;
            // Gravity is a Vector3 struct, so the emitter gets its own copy and later edits to
            // either side do not reach the other.
            pSettings.Gravity = Gravity;
            pSettings.EndVelocity = EndVelocity;
            pSettings.MinRotateSpeed = MinRotateSpeed;
            pSettings.MaxRotateSpeed = MaxRotateSpeed;
            // Start and end sizes all default to 10, so a spark keeps one size for its whole
            // lifetime unless these are changed.
            pSettings.MinStartSize = MinStartSize;
            pSettings.MaxStartSize = MaxStartSize;
            pSettings.MinEndSize = MinEndSize;
            pSettings.MaxEndSize = MaxEndSize;
            // MaxColor is Orange and MinColor is Yellow here; they are copied under the same
            // names, so any swap of the bounds is passed through unchanged.
            pSettings.MaxColor = MaxColor;
            pSettings.MinColor = MinColor;
        }
    }
}
