/*
 * Exercises the particle engine without a window, using a bare device and an effect with empty
 * bytecode. Emitters are updated with explicit seconds and then drawn, so the vertices handed to
 * the device can be read back. Settings gives every test 10 particles a second, a horizontal speed
 * of exactly 4 and a vertical speed of exactly 2, which makes counts and directions predictable.
 * Drawn turns the six vertices each particle gets back into one per particle. The tests cover each
 * shape's placement, rate and leftover time, capacity and lifetime, duration and enabling, what
 * Draw passes on, and collection offsets and gravity.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using Zenvania.Solar.ParticleEngine;
using Zenvania.Solar.ParticleEngine.Collections;
using Zenvania.Solar.ParticleEngine.Emitters;

namespace Zenvania.Tests
{
    public class EngineTests
    {
        readonly GraphicsDevice device = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, GraphicsProfile.HiDef,
            new PresentationParameters { BackBufferWidth = 800, BackBufferHeight = 600 });
        readonly Effect effect;
        /// <summary>
        /// Emitters sit off the origin, so positions are checked relative to the emitter.
        /// </summary>
        static readonly Vector3 At = new Vector3(10, 5, 0);

        public EngineTests() { effect = new Effect(device, new byte[0]); }

        /// <summary>
        /// max is the particle capacity. Equal minimum and maximum velocities make the speeds
        /// exact.
        /// </summary>
        static EmitterSettings Settings(uint max = 100)
        {
            return new EmitterSettings(max)
            {
                ParticlesPerSecond = 10,
                MinHorizontalVelocity = 4, MaxHorizontalVelocity = 4,
                MinVerticalVelocity = 2, MaxVerticalVelocity = 2
            };
        }

        PointEmitter Point(EmitterSettings settings)
        {
            // The emitter has no texture and identity view and projection, and it is placed at At.
            return new PointEmitter(device, effect, settings, null, settings.ParticlesPerSecond, Matrix.Identity, Matrix.Identity) { Position = At };
        }

        /// <summary>
        /// The particles the emitter's last draw handed the device, one per six vertices.
        /// </summary>
        ParticleVertex[] Drawn(Emitter emitter)
        {
            emitter.Draw();
            var vertices = (ParticleVertex[])device.DrawnVertices;
            // DrawnVertices is null until something has drawn, which gives an empty result;
            // otherwise indexes 0, 6, 12 … give one vertex per particle.
            return vertices == null ? new ParticleVertex[0] : vertices.Where((v, i) => i % 6 == 0).ToArray();
        }

        static void Near(float expected, float actual) { Assert.True(Math.Abs(expected - actual) < 1e-3f, "expected " + expected + " but was " + actual); }

        [Fact]
        public void EachShapeEmitsParticlesThatLieOnIt()
        {
            // Updated for 1.05 s at 10 a second, then drawn; the rectangle in a burst of 20.
            var point = Point(Settings());
            point.Update(1.05f);
            Assert.Equal(10, Drawn(point).Length);
            foreach (var p in Drawn(point))
            {
                Assert.Equal(At, p.Position);
                // The velocity lies on an ellipse with semi-axes 4 and 2, so (vx/4)² + (vy/2)² =
                // 1; for example (4, 0) and (0, 2) both give 1.
                Near(1, (p.Velocity.X / 4) * (p.Velocity.X / 4) + (p.Velocity.Y / 2) * (p.Velocity.Y / 2));
            }

            // Rate 10, radius 3 and radiate outward; with EndAngle at 90°, every particle falls in
            // the first quadrant around At.
            var circle = new CircleEmitter(device, effect, Settings(), null, 10, 3, true, Matrix.Identity, Matrix.Identity) { Position = At };
            circle.EmitterTypeSettings.EndAngle = MathHelper.ToRadians(90);
            circle.Update(1.05f);
            foreach (var p in Drawn(circle))
            {
                Vector3 outward = p.Position - At;
                Near(3, outward.Length());
                Assert.True(outward.X >= -1e-3f && outward.Y >= -1e-3f);
                // A cross product near zero means the velocity is parallel to the offset from the
                // centre, and a non-negative dot product means it points outward.
                Near(0, Vector3.Cross(outward, p.Velocity).Length());
                Assert.True(Vector3.Dot(outward, p.Velocity) >= 0);
            }

            // Length 10 turned by 90° makes a vertical line, so X stays at At.X and Y falls within
            // At.Y ± 5.
            var line = new LineEmitter(device, effect, Settings(), null, 10, 10, MathHelper.ToRadians(90), true, Matrix.Identity, Matrix.Identity) { Position = At };
            line.Update(1.05f);
            foreach (var p in Drawn(line))
            {
                Near(At.X, p.Position.X);
                Assert.InRange(p.Position.Y, At.Y - 5, At.Y + 5);
                // Components are rounded to three places so rounding noise from the rotation does
                // not break exact equality.
                Assert.Equal(new Vector3(-2, 0, 0), new Vector3((float)Math.Round(p.Velocity.X, 3), (float)Math.Round(p.Velocity.Y, 3), 0));
            }

            // A 4×2 rectangle, so the half-extents are 2 and 1; Trigger bursts 20 particles
            // whatever the rate.
            var rectangle = new RectangleEmitter(device, effect, Settings(), null, 10, new RectangleF(Vector2.Zero, 0, new Vector2(4, 2)), 0, Matrix.Identity, Matrix.Identity) { Position = At };
            rectangle.EmitterTypeSettings.CreateOnEdge = true;
            rectangle.Trigger(20);
            var drawn = Drawn(rectangle);
            Assert.Equal(20, drawn.Length);
            foreach (var p in drawn)
            {
                float dx = Math.Abs(p.Position.X - At.X), dy = Math.Abs(p.Position.Y - At.Y);
                // A point on the edge has either dx = 2 with dy ≤ 1, or dy = 1 with dx ≤ 2.
                Assert.True((Math.Abs(dx - 2) < 1e-3f && dy <= 1) || (Math.Abs(dy - 1) < 1e-3f && dx <= 2), "off the edge: " + p.Position);
            }
        }

        [Fact]
        public void EmitsAtTheSettingsRateCarryingTheTimeLeftOverAndWithAnOffset()
        {
            var emitter = Point(Settings());
            // 0.25 s at 10 a second is 2.5 particles: 2 are emitted and 0.05 s is carried over.
            emitter.Update(0.25f);
            Assert.Equal(2, Drawn(emitter).Length);
            // 0.05 + 0.17 = 0.22 s gives 2 more, 4 in all; if the leftover were dropped, 0.17 s
            // would give only 1.
            emitter.Update(0.17f);
            Assert.Equal(4, Drawn(emitter).Length);

            var offset = Point(Settings());
            // 0.35 at this rate gives 3 particles, every one placed at At plus (1, 2, 0).
            offset.TriggerWithOffset(0.35f, new Vector2(1, 2));
            var drawn = Drawn(offset);
            Assert.Equal(3, drawn.Length);
            Assert.All(drawn, p => Assert.Equal(At + new Vector3(1, 2, 0), p.Position));
        }

        [Fact]
        public void RetiresParticlesPastTheirLifeAndDropsThoseAFullArrayHasNoRoomFor()
        {
            var emitter = Point(Settings(5));
            // With a capacity of 5, triggering 8 keeps 5 and drops the other 3.
            emitter.Trigger(8);
            Assert.Equal(5, Drawn(emitter).Length);

            var settings = Settings();
            settings.FadeIn = 0.5f;
            settings.FadeOut = 1.5f;
            emitter = Point(settings);
            emitter.Trigger(3);
            // The particle system is advanced directly, so the emitter itself emits nothing more
            // on its own.
            emitter.ParticleSystem.Update(1.5f);
            emitter.Trigger(2);
            emitter.ParticleSystem.Update(0.6f);
            var drawn = Drawn(emitter);
            // The first three are now 2.1 s old and gone, while the two made at 1.5 s, now 0.6 s
            // old, remain; their Time records 1.5, the clock when they were triggered.
            Assert.Equal(2, drawn.Length);
            Assert.All(drawn, p => Assert.Equal(1.5f, p.Time));
        }

        [Fact]
        public void AnEmitterLivesItsDurationAndADisabledOneEmitsNothing()
        {
            // Drawn first: the device has drawn nothing before.
            var settings = Settings();
            settings.Enabled = false;
            var disabled = Point(settings);
            Assert.False(disabled.Enabled);
            disabled.Update(1);
            Assert.Empty(Drawn(disabled));

            settings = Settings();
            // With a 1 s duration, the emitter is alive after 0.55 s and dead after 1.05 s.
            settings.Duration = TimeSpan.FromSeconds(1);
            var emitter = Point(settings);
            emitter.Update(0.55f);
            Assert.True(emitter.IsAlive);
            emitter.Update(0.5f);
            Assert.False(emitter.IsAlive);
            int emitted = Drawn(emitter).Length;
            emitter.Update(0.5f);
            // A dead emitter adds nothing more: the particle count after a further 0.5 s is
            // unchanged.
            Assert.Equal(emitted, Drawn(emitter).Length);

            var forever = Point(Settings());
            // With no Duration set, even 1000 s does not end the emitter.
            forever.Update(1000);
            Assert.True(forever.IsAlive);

        }

        [Fact]
        public void DrawHandsTheEffectItsParametersAndTheDeviceTheSettingsBlendState()
        {
            var settings = Settings();
            settings.ColorSourceBlend = Blend.One;
            settings.AlphaDestinationBlend = Blend.DestinationAlpha;
            settings.ColorBlendFunction = BlendFunction.Max;
            settings.BlendFactor = Color.Orange;
            var texture = new Texture2D(device, 4, 4);
            Matrix view = Matrix.CreateTranslation(new Vector3(1, 2, 3)), proj = Matrix.CreateRotationX(1);
            var emitter = new PointEmitter(device, effect, settings, texture, 10, view, proj);
            emitter.Trigger(1);
            // Draw hands CurrentTime 0.5 to the effect after this 0.5 s update.
            emitter.Update(0.5f);
            emitter.Draw();

            // Draw copies the view, projection, texture and time into the effect parameters, and
            // builds the device's BlendState from the settings' blend fields.
            Assert.Equal(view, effect.Parameters["View"].GetValueMatrix());
            Assert.Equal(proj, effect.Parameters["Projection"].GetValueMatrix());
            Assert.Same(texture, effect.Parameters["Texture"].GetValueTexture2D());
            Assert.Equal(0.5f, effect.Parameters["CurrentTime"].GetValueSingle());
            Assert.Equal(Blend.One, device.BlendState.ColorSourceBlend);
            Assert.Equal(Blend.DestinationAlpha, device.BlendState.AlphaDestinationBlend);
            Assert.Equal(BlendFunction.Max, device.BlendState.ColorBlendFunction);
            Assert.Equal(Color.Orange, device.BlendState.BlendFactor);
        }

        [Fact]
        public void ACollectionPlacesItsEmittersAtItsPositionPlusTheirOffsetsAndSetsTheirGravity()
        {
            var first = Settings();
            first.Offset = new Vector3(1, 0, 0);
            var second = Settings();
            second.Offset = new Vector3(0, -2, 3);
            // The collection initializer adds both emitters.
            var collection = new EmitterCollection { Point(first), Point(second) };

            // Each emitter goes to the collection position plus its offset: (5,5,5)+(1,0,0) =
            // (6,5,5) and (5,5,5)+(0,−2,3) = (5,3,8).
            collection.Position = new Vector3(5, 5, 5);
            Assert.Equal(new Vector3(6, 5, 5), collection[0].Position);
            Assert.Equal(new Vector3(5, 3, 8), collection[1].Position);

            collection.SetGravity(new Vector3(0, -9, 0));
            Assert.All(collection, e => Assert.Equal(new Vector3(0, -9, 0), e.ParticleSystem.Settings.Gravity));

            collection.Update(0.15f);
            // At 10 a second, 0.15 s gives each emitter one particle. DrawnVertices holds only the
            // last draw, the second emitter's, so its first particle sits at (5, 3, 8).
            collection.Draw(device, 0.15f);
            Assert.Equal(new Vector3(5, 3, 8), ((ParticleVertex[])device.DrawnVertices)[0].Position);
        }

#pragma warning disable 612
        [Fact]
        public void SparkSettingsFillASettingsObject()
        {
            EmitterSettings settings;
            // Warning 612 (obsolete member) is switched off around this test because it uses
            // SparkSettings.
            Zenvania.Solar.ParticleEngine.SettingsTemplate.SparkSettings.CreateSettings(out settings);
            Assert.Equal(2000u, settings.MaxParticles);
            Assert.Equal("LensFlare", settings.TextureName);
            Assert.Equal(TimeSpan.FromSeconds(5), settings.Duration);
            Assert.Equal(new Vector2(-2, 1), settings.MinVelocity);
            Assert.Equal(new Vector2(2, 40), settings.MaxVelocity);
            Assert.Equal(new Vector3(0, -30, 0), settings.Gravity);
            Assert.Equal(Color.Orange, settings.MaxColor);
            Assert.Equal(Color.Yellow, settings.MinColor);
            Assert.Equal(10, settings.MaxEndSize);
        }
#pragma warning restore 612
    }
}
