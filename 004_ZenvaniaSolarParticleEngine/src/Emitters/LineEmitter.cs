/*
 * A line-shaped emitter. Update calls AutoGenerateParticles with the elapsed time before the base
 * update. NextParticle picks a random point on a segment of LineLength, centred on Position and
 * turned by Rotation in the XY plane. The particle then gets either a speed square to the line or
 * RandomVelocity().
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEngine.Utils;

namespace Zenvania.Solar.ParticleEngine.Emitters
{
    //Emits particles along a line centred on the emitter's position.
    public class LineEmitter : Emitter
    {
        public LineEmitterTypeSettings EmitterTypeSettings;

        public LineEmitter(GraphicsDevice graphics,
                           Effect pEffect,
                           EmitterSettings pSettings,
                           Texture2D texture,
                           float particlesPerSecond,
                           float lineLength,
                           float rotation,
                           bool perpendicularVelocity,
                           Matrix view,
                           Matrix proj)
            : base(graphics, pEffect, pSettings, texture, particlesPerSecond, view, proj, EmitterType.Line)
        {
            EmitterTypeSettings = new LineEmitterTypeSettings(lineLength, rotation, perpendicularVelocity);
        }

        public override void Update(float dt)
        {
            AutoGenerateParticles(dt);
            base.Update(dt);
        }

        protected override void NextParticle(out Vector3 position, out Vector3 velocity)
        {
            // The offset along the line is uniform in ±half: a length of 10 gives -5 to 5.
            float half = EmitterTypeSettings.LineLength * 0.5f, along;
            NumberGenerator.GenerateRandomFloat(-half, half, out along);
            // Rotation is in radians, and (cos, sin) is the line's direction.
            float cos = (float)Math.Cos(EmitterTypeSettings.Rotation), sin = (float)Math.Sin(EmitterTypeSettings.Rotation);

            position = Position + new Vector3(cos, sin, 0f) * along;
            if (EmitterTypeSettings.PerpendicularVelocity)
            {
                // Square to the line: at no rotation the line lies along X, so the vertical range applies.
                float speed;
                NumberGenerator.GenerateRandomFloat(_particleSystem.Settings.MinVerticalVelocity, _particleSystem.Settings.MaxVerticalVelocity, out speed);
                // (-sin, cos) is the line direction turned 90° anticlockwise: at rotation 0 the
                // velocity is (0, speed, 0).
                velocity = new Vector3(-sin, cos, 0f) * speed;
            }
            else
                velocity = RandomVelocity();
        }
    }
}
