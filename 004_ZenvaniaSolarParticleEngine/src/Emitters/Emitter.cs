using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEngine.Utils;

namespace Zenvania.Solar.ParticleEngine.Emitters
{
    /// <summary>
    /// Emits particles into its own particle system at a steady rate, in bursts, or over time with an
    /// offset. The shapes choose where each particle starts and how fast it goes.
    /// </summary>
    public abstract class Emitter
    {
        protected ParticleSystem _particleSystem;
        protected float timeLeftOver;
        protected float timeBetweenParticles;

        readonly float _lifetime;
        float _age;

        protected Emitter(GraphicsDevice graphics,
                          Effect pEffect,
                          EmitterSettings pSettings,
                          Texture2D texture,
                          float particlesPerSecond,
                          Matrix view,
                          Matrix proj,
                          EmitterType emitterType)
        {
            _particleSystem = new ParticleSystem(graphics, pEffect, pSettings, texture, view, proj);
            timeBetweenParticles = 1f / particlesPerSecond;
            EmitterType = emitterType;
            EmitterName = pSettings.EmitterName;
            Enabled = pSettings.Enabled;
            AutoGenerate = true;
            IsAlive = true;

            float randomness;
            NumberGenerator.GenerateRandomFloat(0, pSettings.DurationRandomness, out randomness);
            _lifetime = (float)pSettings.Duration.TotalSeconds * (1 + randomness);
        }

        public Vector3 Position { get; set; }
        /// <summary>
        /// Turns false once the emitter has run its Duration; a zero Duration never ends it.
        /// </summary>
        public bool IsAlive { get; private set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// Whether Update emits at the particles-per-second rate.
        /// </summary>
        public bool AutoGenerate { get; set; }
        public string EmitterName { get; set; }
        public EmitterType EmitterType { get; private set; }
        public ParticleSystem ParticleSystem { get { return _particleSystem; } }

        /// <summary>
        /// Runs the particle system and the emitter's life. Shapes emit first, then call this.
        /// </summary>
        public virtual void Update(float dt)
        {
            _particleSystem.Update(dt);
            _age += dt;
            if (_lifetime > 0 && _age >= _lifetime)
                IsAlive = false;
        }

        /// <summary>
        /// Emits the particles due in dt, carrying the time left over to the next call.
        /// </summary>
        public virtual void Trigger(float dt)
        {
            TriggerWithOffset(dt, Vector2.Zero);
        }

        /// <summary>
        /// Emits the given number of particles at once.
        /// </summary>
        public virtual void Trigger(int particleCount)
        {
            for (int i = 0; i < particleCount; i++)
            {
                Vector3 position, velocity;
                NextParticle(out position, out velocity);
                _particleSystem.AddParticleManualVelocity(position, velocity);
            }
        }

        /// <summary>
        /// As Trigger(float), with every particle moved by offset.
        /// </summary>
        public virtual void TriggerWithOffset(float dt, Vector2 offset)
        {
            float tempTimeLeftOver = timeLeftOver + dt;

            while (tempTimeLeftOver > timeBetweenParticles)
            {
                tempTimeLeftOver -= timeBetweenParticles;

                Vector3 position, velocity;
                NextParticle(out position, out velocity);
                _particleSystem.AddParticleManualVelocity(position + new Vector3(offset, 0f), velocity);
            }
            timeLeftOver = tempTimeLeftOver;
        }

        /// <summary>
        /// Emits at the settings' rate when the emitter is alive, enabled and generating.
        /// </summary>
        protected void AutoGenerateParticles(float dt)
        {
            if (IsAlive && Enabled && AutoGenerate && dt > 0)
                Trigger(dt);
        }

        /// <summary>
        /// A new particle's start: here, the emitter's position with a velocity from the settings'
        /// horizontal and vertical ranges.
        /// </summary>
        protected virtual void NextParticle(out Vector3 position, out Vector3 velocity)
        {
            position = Position;
            velocity = RandomVelocity();
        }

        protected Vector3 RandomVelocity()
        {
            Vector2 velocity;
            NumberGenerator.GenerateRandomVector2(_particleSystem.Settings.MinVelocity, _particleSystem.Settings.MaxVelocity, out velocity);
            return new Vector3(velocity, 0f);
        }

        /// <summary>
        /// A speed from the smallest minimum to the largest maximum of the two ranges, never negative.
        /// </summary>
        protected float RandomSpeed()
        {
            EmitterSettings s = _particleSystem.Settings;
            float speed;
            NumberGenerator.GenerateRandomFloat(Math.Min(s.MinHorizontalVelocity, s.MinVerticalVelocity),
                                                Math.Max(s.MaxHorizontalVelocity, s.MaxVerticalVelocity),
                                                out speed);
            return Math.Abs(speed);
        }

        public void Draw()
        {
            _particleSystem.Draw();
        }

        public virtual void Dispose()
        {
            _particleSystem.Dispose();
        }
    }
}
