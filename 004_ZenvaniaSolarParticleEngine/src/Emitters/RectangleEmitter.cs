using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEngine.Utils;

namespace Zenvania.Solar.ParticleEngine.Emitters
{
    //Emits particles from in and around the border of
    //a Rectangle. 
    public class RectangleEmitter : Emitter
    {
        //Basic setting of emitters
        public RectangleEmitterTypeSettings EmitterTypeSettings;

        //The radial velocity of the current particle. Only used
        //if the RadiateOutward property is true.
        private Vector2 _velocityHelper;
        /// <summary>
        /// Scratch storage for the outward speed of the current edge particle.
        /// </summary>
        private float _floatHelper;

        //Should we rotate the velocity of the particle 
        //around the same Rotation of the Rectangle? This is only used for manual
        //Velocities, since completely automatic velocities are so 
        //random it would have no visible difference. 
        public bool RotateVelocity = false;

        //Constructor
        public RectangleEmitter(GraphicsDevice graphics,
                                Effect pEffect,
                                EmitterSettings pSettings,
                                Texture2D texture,
                                float particlesPerSecond,
                                RectangleF rec,
                                float rot,
                                Matrix view,
                                Matrix proj)
            :
                base(graphics,
                     pEffect,
                     pSettings,
                     texture,
                     particlesPerSecond,
                     view,
                     proj,
                     EmitterType.Rectangle)
        {
            EmitterTypeSettings = new RectangleEmitterTypeSettings(rec, rot, true);

            _velocityHelper = Vector2.Zero;
        }
            
        //Release the memory
        public override void Dispose()
        {
            // After Dispose the settings are gone, so any later Update or Trigger call has nothing
            // to read.
            EmitterTypeSettings = null;
            base.Dispose();
        }

        //Get a new particle Position and Velocity in 
        //this Rectangle
        private void GetPointInRectangle(out Vector2 p,
                                         out Vector2 v)
        {
            //Gets p
            p = Vector2.Zero;
            // Points are drawn relative to the centre, so Rectangle.Position acts as the centre,
            // not as a corner.
            NumberGenerator.GenerateRandomFloat(-EmitterTypeSettings.Rectangle.HalfWidth,
                                                          EmitterTypeSettings.Rectangle.HalfWidth,
                                                          out p.X);
            NumberGenerator.GenerateRandomFloat(-EmitterTypeSettings.Rectangle.HalfHeight,
                                                          EmitterTypeSettings.Rectangle.HalfHeight,
                                                          out p.Y);

            //Get v
            NumberGenerator.GenerateRandomVector2(new Vector2(_particleSystem.Settings.MinHorizontalVelocity, _particleSystem.Settings.MinVerticalVelocity), new Vector2(_particleSystem.Settings.MaxHorizontalVelocity, _particleSystem.Settings.MaxVerticalVelocity), out v);

            //Rotate
            if (EmitterTypeSettings.Rotation != 0)
            {
                // The point is rotated about the rectangle centre because the position has not yet
                // been added.
                Vector2.Transform(ref p, ref EmitterTypeSettings.mRot, out p);

                if (EmitterTypeSettings.RotateVelocity)
                    Vector2.Transform(ref v, ref EmitterTypeSettings.mRot, out v);
            }

            //Position in world
            p = p + EmitterTypeSettings.Rectangle.Position;
        }

        //Get a new particle position and velocity on the 
        //Rectangle border
        private void GetPointOnRectangle(out Vector2 p,
                                         out Vector2 v)
        {
            //Gets Position
            p = Vector2.Zero;
            int whichedge;
            // Each of the four edges is equally likely whatever its length, so points crowd more
            // densely along the shorter edges.
            NumberGenerator.GenerateRandomInteger(1, 5, out whichedge);
            switch (whichedge)
            {
                //Edge at positive half height
                case 1:
                    NumberGenerator.GenerateRandomFloat(-EmitterTypeSettings.Rectangle.HalfWidth, EmitterTypeSettings.Rectangle.HalfWidth, out p.X);
                    p.Y = EmitterTypeSettings.Rectangle.HalfHeight; 
                    break;
                //Edge at positive half width
                case 2:
                    NumberGenerator.GenerateRandomFloat(-EmitterTypeSettings.Rectangle.HalfHeight, EmitterTypeSettings.Rectangle.HalfHeight, out p.Y);
                    p.X = EmitterTypeSettings.Rectangle.HalfWidth; 
                    break;
                //Edge at negative half height
                case 3:
                    NumberGenerator.GenerateRandomFloat(-EmitterTypeSettings.Rectangle.HalfWidth, EmitterTypeSettings.Rectangle.HalfWidth, out p.X);
                    p.Y = -EmitterTypeSettings.Rectangle.HalfHeight; 
                    break;
                //Edge at negative half width
                case 4:
                    NumberGenerator.GenerateRandomFloat(-EmitterTypeSettings.Rectangle.HalfHeight, EmitterTypeSettings.Rectangle.HalfHeight, out p.Y);
                    p.X = -EmitterTypeSettings.Rectangle.HalfWidth; 
                    break;
            }

            //Gets Velocity - 2 possibilities. 
            if (EmitterTypeSettings.RadiateOutward)
            {
                //Get Float
                NumberGenerator.GenerateRandomFloat(Math.Min(_particleSystem.Settings.MinHorizontalVelocity, _particleSystem.Settings.MinVerticalVelocity),
                                                              Math.Max(_particleSystem.Settings.MaxHorizontalVelocity, _particleSystem.Settings.MaxVerticalVelocity),
                                                              out _floatHelper);
                // The speed is forced non-negative, so the velocity keeps the direction of p from
                // the centre and points outward. Its range spans the smallest minimum and the
                // largest maximum of the two axis settings.
                _floatHelper = Math.Abs(_floatHelper);
                //Make the Velocity
                Vector2.Normalize(ref p, out _velocityHelper);
                // p is still relative to the centre, so this is a direction away from the middle.
                // A rectangle with zero width and height leaves p at zero, which has no direction
                // to normalize.
                Vector2.Multiply(ref _velocityHelper, _floatHelper, out v);
                //Make sure Velocity is radiating outward
                if ((p.X < 0 && v.X > 0) ||
                    (p.X > 0 && v.X < 0) ||
                    (p.Y < 0 && v.Y > 0) ||
                    (p.Y > 0 && v.Y < 0))
                    throw new Exception("Crap velocity!!!");
            }
            else
                //Generate it normally
                NumberGenerator.GenerateRandomVector2(_particleSystem.Settings.MinVelocity,
                                                                _particleSystem.Settings.MaxVelocity,
                                                                out v);

            //Rotate
            if (EmitterTypeSettings.Rotation != 0)
            {
                // Rotation is applied to the local point, before the world position is added, so
                // the rectangle turns about its own centre. Adding the position first would swing
                // it around the origin.
                Vector2.Transform(ref p, ref EmitterTypeSettings.mRot, out p);

                // The outward velocity was built from the unrotated point, so unless
                // RotateVelocity is set it no longer lines up with the rotated edge.
                if (EmitterTypeSettings.RotateVelocity)
                    Vector2.Transform(ref v, ref EmitterTypeSettings.mRot, out v);
            }

            //Position in world
            p = p + EmitterTypeSettings.Rectangle.Position;
        }

        //Update the Rectangle to the new position in our Emitter.
        //This should be done any time we are going to use the emitter's
        //Rectangle.
        private void SetRectanglePosition()
        {
            // The rectangle is copied, changed and assigned back, so the new position goes through
            // the setting rather than a temporary.
            RectangleF r = EmitterTypeSettings.Rectangle;
            r.X = Position.X;
            r.Y = Position.Y;
            EmitterTypeSettings.Rectangle = r;
        }

        //Update
        public override void Update(float dt)
        {
            // The rectangle is synced before the alive and enabled checks, so it follows the
            // emitter even while nothing is emitted.
            SetRectanglePosition();

            if (IsAlive)
            {
                if (Enabled)
                {
                    //Only generate particles if we could potentially want them. 
                    if (AutoGenerate)
                    {
                        //Cannot emit 0 particles in none amount of time
                        if (dt > 0)
                        {
                            // Time not used up last frame is carried over. For example, with 0.1
                            // between particles, 0.05 left over and dt 0.17, the total of 0.22
                            // emits two particles and keeps 0.02.
                            float tempTimeLeftOver = timeLeftOver + dt;

                            // The strict comparison means a total exactly equal to the interval
                            // waits for the next call.
                            while (tempTimeLeftOver > timeBetweenParticles)
                            {
                                tempTimeLeftOver -= timeBetweenParticles;

                                Vector2 pos, vel;

                                if (EmitterTypeSettings.CreateOnEdge)
                                    GetPointOnRectangle(out pos, out vel);
                                else
                                    GetPointInRectangle(out pos, out vel);

                                // Depth comes from the rectangle, and the velocity has no Z part,
                                // so particles move only in the rectangle's plane.
                                _particleSystem.AddParticleManualVelocity(new Vector3(pos, EmitterTypeSettings.Rectangle.Z), new Vector3(vel, 0f));
                            }
                            // The remainder is stored so that emission stays steady across uneven
                            // frame times.
                            timeLeftOver = tempTimeLeftOver;
                        }
                    }
                }
            }

            base.Update(dt);
        }

        //Force the emitter to emit a certain number of particles in a certain amount of time
        public override void Trigger(float dt)
        {
            //Only generate if we need to. 
            if (Position.X != EmitterTypeSettings.Rectangle.X || Position.Y != EmitterTypeSettings.Rectangle.Y)
                SetRectanglePosition();

            // Shares the same leftover-time accumulator as Update, so mixing the two uses one
            // running balance.
            float tempTimeLeftOver = timeLeftOver + dt;

            while (tempTimeLeftOver > timeBetweenParticles)
            {
                tempTimeLeftOver -= timeBetweenParticles;

                Vector2 pos, vel;

                if (EmitterTypeSettings.CreateOnEdge)
                    GetPointOnRectangle(out pos, out vel);
                else
                    GetPointInRectangle(out pos, out vel);

                _particleSystem.AddParticleManualVelocity(new Vector3(pos, EmitterTypeSettings.Rectangle.Z), new Vector3(vel, 0f));
            }
            timeLeftOver = tempTimeLeftOver;
        }

        /// <summary>
        /// This method causes the emitter to emit the given number of particles at once.
        /// </summary>
        public override void Trigger(int particleCount)
        {
            //Only generate if we need to. 
            if (Position.X != EmitterTypeSettings.Rectangle.X || Position.Y != EmitterTypeSettings.Rectangle.Y)
                SetRectanglePosition();

            // A zero or negative count emits nothing.
            for (int i = 0; i < particleCount; i++)
            {
                Vector2 pos, vel;

                if (EmitterTypeSettings.CreateOnEdge)
                    GetPointOnRectangle(out pos, out vel);
                else
                    GetPointInRectangle(out pos, out vel);

                _particleSystem.AddParticleManualVelocity(new Vector3(pos, EmitterTypeSettings.Rectangle.Z), new Vector3(vel, 0f));
            }
        }

        /// <summary>
        /// The rectangle position is not synced here, so the offset is added to wherever it was
        /// last synced.
        /// </summary>
        public override void TriggerWithOffset(float dt, Vector2 offset)
        {
            float tempTimeLeftOver = timeLeftOver + dt;

            while (tempTimeLeftOver > timeBetweenParticles)
            {
                tempTimeLeftOver -= timeBetweenParticles;

                Vector2 pos, vel;

                if (EmitterTypeSettings.CreateOnEdge)
                    GetPointOnRectangle(out pos, out vel);
                else
                    GetPointInRectangle(out pos, out vel);

                // The offset is added after rotation and placement, so it shifts particles in
                // world space without being rotated.
                Vector2.Add(ref pos, ref offset, out pos);

                _particleSystem.AddParticleManualVelocity(new Vector3(pos, EmitterTypeSettings.Rectangle.Z), new Vector3(vel, 0f));
            }
            timeLeftOver = tempTimeLeftOver;
        }
    }
}
