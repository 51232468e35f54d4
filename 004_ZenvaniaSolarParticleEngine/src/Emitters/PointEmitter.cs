/*
 * A point emitter. Update calls AutoGenerateParticles with the elapsed time before the base
 * update. NextParticle defers to the base class unless EllipticalVelocity is set; then every
 * particle starts at Position with a velocity on an ellipse.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEngine.Utils;

namespace Zenvania.Solar.ParticleEngine.Emitters
{
    //Emits particles from a single point.
    public class PointEmitter : Emitter
    {
        /// <summary>
        /// Public, so the importer can swap in the caller's instance after construction.
        /// </summary>
        public PointEmitterTypeSettings EmitterTypeSettings;

        public PointEmitter(GraphicsDevice graphics,
                            Effect pEffect,
                            EmitterSettings pSettings,
                            Texture2D texture,
                            float particlesPerSecond,
                            Matrix view,
                            Matrix proj)
            : base(graphics, pEffect, pSettings, texture, particlesPerSecond, view, proj, EmitterType.Point)
        {
            EmitterTypeSettings = new PointEmitterTypeSettings();
        }

        public override void Update(float dt)
        {
            AutoGenerateParticles(dt);
            base.Update(dt);
        }

        protected override void NextParticle(out Vector3 position, out Vector3 velocity)
        {
            if (!EmitterTypeSettings.EllipticalVelocity)
            {
                // Here the base class supplies both the position and the velocity.
                base.NextParticle(out position, out velocity);
                return;
            }
            // A random direction, stretched to the ellipse of the horizontal and vertical speeds.
            EmitterSettings s = _particleSystem.Settings;
            float angle, horizontal, vertical;
            NumberGenerator.GenerateRandomFloat(0, MathHelper.TwoPi, out angle);
            NumberGenerator.GenerateRandomFloat(s.MinHorizontalVelocity, s.MaxHorizontalVelocity, out horizontal);
            NumberGenerator.GenerateRandomFloat(s.MinVerticalVelocity, s.MaxVerticalVelocity, out vertical);
            position = Position;
            // Angle 0 gives (horizontal, 0, 0) and π/2 gives (0, vertical, 0), so the directions
            // trace an ellipse whose radii are the two random speeds.
            velocity = new Vector3(horizontal * (float)Math.Cos(angle), vertical * (float)Math.Sin(angle), 0f);
        }
    }
}
