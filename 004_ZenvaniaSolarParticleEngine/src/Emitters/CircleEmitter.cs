/*
 * A circle-shaped emitter. Each Update calls AutoGenerateParticles with the elapsed time and then
 * runs the base update. NextParticle places each new particle on an arc of radius Radius around
 * Position. With RadiateOutward set, the particle moves straight away from the centre; otherwise
 * it gets RandomVelocity().
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEngine.Utils;

namespace Zenvania.Solar.ParticleEngine.Emitters
{
    //Emits particles from the arc of a circle around the emitter's position.
    public class CircleEmitter : Emitter
    {
        /// <summary>
        /// Public, so the importer can swap in the caller's instance after construction.
        /// </summary>
        public CircleEmitterTypeSettings EmitterTypeSettings;

        public CircleEmitter(GraphicsDevice graphics,
                             Effect pEffect,
                             EmitterSettings pSettings,
                             Texture2D texture,
                             float particlesPerSecond,
                             float radius,
                             bool radiateOutward,
                             Matrix view,
                             Matrix proj)
            : base(graphics, pEffect, pSettings, texture, particlesPerSecond, view, proj, EmitterType.Circle)
        {
            EmitterTypeSettings = new CircleEmitterTypeSettings(radius, radiateOutward);
        }

        public override void Update(float dt)
        {
            AutoGenerateParticles(dt);
            base.Update(dt);
        }

        protected override void NextParticle(out Vector3 position, out Vector3 velocity)
        {
            float start = EmitterTypeSettings.StartAngle, end = EmitterTypeSettings.EndAngle;
            // Angles are in radians. Equal start and end, such as 0 and 0, mean the whole circle
            // from 0 to 2π.
            if (start == end)
            {
                start = 0;
                end = MathHelper.TwoPi;
            }
            float angle;
            NumberGenerator.GenerateRandomFloat(start, end, out angle);
            Vector3 outward = new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0f);

            // The point lies in the XY plane: angle π/2 with radius 5 gives Position + (0, 5, 0).
            position = Position + outward * EmitterTypeSettings.Radius;
            velocity = EmitterTypeSettings.RadiateOutward ? outward * RandomSpeed() : RandomVelocity();
        }
    }
}
