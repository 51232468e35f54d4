/*
 * Stores each particle's birth state on the CPU and leaves all motion to the particle effect,
 * which works from CurrentTime minus each particle's birth Time. Live particles always fill the
 * first _liveParticles slots of the vertex array. AddParticleManualVelocity appends after them,
 * Update moves time on and fills each expired slot with the last live particle, and Draw uploads
 * only that prefix and draws two triangles per particle. Dispose releases the vertex buffer, the
 * only graphics resource created here; the device, effect and texture stay the caller's.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEngine.Utils;

namespace Zenvania.Solar.ParticleEngine
{
    /// <summary>
    /// One particle as the particle effect sees it: each particle is drawn as two triangles, six
    /// vertices that differ only in Corner.
    /// </summary>
    internal struct ParticleVertex
    {
        /// <summary>
        /// Which corner of the particle's square this vertex is; the other fields are the same in
        /// all six vertices.
        /// </summary>
        public Vector2 Corner;
        public Vector3 Position;
        public Vector3 Velocity;
        /// <summary>
        /// Four values from 0 to 1, drawn once per particle.
        /// </summary>
        public Vector4 Random;
        public float Time;
    }

    /// <summary>
    /// Keeps an emitter's particles in a fixed array of MaxParticles, each with its start position,
    /// velocity, random values and birth time, and draws the live ones with the particle effect,
    /// which moves, sizes, turns and colours each particle from its age.
    /// </summary>
    public class ParticleSystem
    {
        const int VerticesPerParticle = 6;
        /// <summary>
        /// Two triangles that cover the square from -1 to 1 and share the corners (-1, -1) and (1,
        /// 1).
        /// </summary>
        static readonly Vector2[] Corners =
        {
            new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1),
            new Vector2(-1, -1), new Vector2(1, 1), new Vector2(-1, 1)
        };

        readonly GraphicsDevice _device;
        readonly Effect _effect;
        readonly Texture2D _texture;
        readonly Matrix _view, _projection;
        /// <summary>
        /// Holds MaxParticles * 6 entries; only the first _liveParticles * 6 are live.
        /// </summary>
        readonly ParticleVertex[] _vertices;
        readonly DynamicVertexBuffer _vertexBuffer;
        int _liveParticles;
        /// <summary>
        /// Seconds summed from Update's dt since creation; each birth Time is measured against it.
        /// </summary>
        float _currentTime;

        public ParticleSystem(GraphicsDevice graphics, Effect effect, EmitterSettings settings, Texture2D texture, Matrix view, Matrix proj)
        {
            _device = graphics;
            _effect = effect;
            _texture = texture;
            _view = view;
            _projection = proj;
            Settings = settings;
            // Capacity is fixed here: MaxParticles 1000 gives 6000 vertices, and the buffer
            // matches.
            _vertices = new ParticleVertex[settings.MaxParticles * VerticesPerParticle];
            _vertexBuffer = new DynamicVertexBuffer(graphics, typeof(ParticleVertex), _vertices.Length, BufferUsage.WriteOnly);
        }

        public EmitterSettings Settings { get; private set; }

        /// <summary>
        /// The age at which a particle retires: FadeIn 1 and FadeOut 2 give 3 seconds.
        /// </summary>
        float Lifetime { get { return Settings.FadeIn + Settings.FadeOut; } }

        /// <summary>
        /// Adds a particle born now; when all MaxParticles are alive the new one is dropped.
        /// </summary>
        public void AddParticleManualVelocity(Vector3 position, Vector3 velocity)
        {
            if (_liveParticles == Settings.MaxParticles)
                return;

            float x, y, z, w;
            NumberGenerator.GenerateRandomFloat(0, 1, out x);
            NumberGenerator.GenerateRandomFloat(0, 1, out y);
            NumberGenerator.GenerateRandomFloat(0, 1, out z);
            NumberGenerator.GenerateRandomFloat(0, 1, out w);
            // The new particle takes the slot right after the live ones: with 4 live, it fills
            // vertices 24 to 29.
            int first = _liveParticles * VerticesPerParticle;
            for (int i = 0; i < VerticesPerParticle; i++)
            {
                _vertices[first + i] = new ParticleVertex
                {
                    Corner = Corners[i],
                    Position = position,
                    Velocity = velocity,
                    Random = new Vector4(x, y, z, w),
                    Time = _currentTime
                };
            }
            _liveParticles++;
        }

        /// <summary>
        /// Moves time on and retires the particles that have lived FadeIn + FadeOut seconds.
        /// </summary>
        internal void Update(float dt)
        {
            _currentTime += dt;
            // Walking backward means a particle moved in from the end has already been checked.
            // With 3 live, if slot 0 expires, the particle copied from slot 2 passed its own check
            // first.
            for (int i = _liveParticles - 1; i >= 0; i--)
            {
                // All six vertices share Time, so the first one stands for the particle.
                if (_currentTime - _vertices[i * VerticesPerParticle].Time >= Lifetime)
                {
                    // The last live particle takes the retired one's place.
                    _liveParticles--;
                    Array.Copy(_vertices, _liveParticles * VerticesPerParticle, _vertices, i * VerticesPerParticle, VerticesPerParticle);
                }
            }
        }

        internal void Draw()
        {
            // With no live particles, no effect or device state is set.
            if (_liveParticles == 0)
                return;

            EmitterSettings s = Settings;
            EffectParameterCollection parameters = _effect.Parameters;
            parameters["View"].SetValue(_view);
            parameters["Projection"].SetValue(_projection);
            parameters["CurrentTime"].SetValue(_currentTime);
            parameters["FadeIn"].SetValue(s.FadeIn);
            parameters["FadeOut"].SetValue(s.FadeOut);
            parameters["FadeMultiplierIn"].SetValue(s.FadeMultiplierIn);
            parameters["FadeMultiplierOut"].SetValue(s.FadeMultiplierOut);
            parameters["EndVelocity"].SetValue(s.EndVelocity);
            parameters["Gravity"].SetValue(s.Gravity);
            parameters["BlackHolePosition"].SetValue(s.BlackHole_Position);
            // With UseBlackHole off, the strength sent is 0.
            parameters["BlackHoleStrength"].SetValue(s.UseBlackHole ? s.BlackHole_Strength : 0);
            parameters["RadialGravity"].SetValue(s.RadialGravity);
            parameters["MinColor"].SetValue(s.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(s.MaxColor.ToVector4());
            parameters["RotateSpeed"].SetValue(new Vector2(s.MinRotateSpeed, s.MaxRotateSpeed));
            // RotationVariation is held in degrees, and the effect receives radians.
            parameters["RotationVariation"].SetValue(MathHelper.ToRadians(s.RotationVariation));
            parameters["StartSize"].SetValue(new Vector2(s.MinStartSize, s.MaxStartSize));
            parameters["EndSize"].SetValue(new Vector2(s.MinEndSize, s.MaxEndSize));
            parameters["Texture"].SetValue(_texture);

            // A new BlendState is built from the settings' blend fields on every draw.
            _device.BlendState = new BlendState
            {
                ColorSourceBlend = s.ColorSourceBlend,
                ColorDestinationBlend = s.ColorDestinationBlend,
                ColorBlendFunction = s.ColorBlendFunction,
                AlphaSourceBlend = s.AlphaSourceBlend,
                AlphaDestinationBlend = s.AlphaDestinationBlend,
                AlphaBlendFunction = s.AlphaBlendFunction,
                BlendFactor = s.BlendFactor
            };

            // Only the live prefix is uploaded: 10 live particles send 60 vertices.
            _vertexBuffer.SetData(_vertices, 0, _liveParticles * VerticesPerParticle);
            _device.SetVertexBuffer(_vertexBuffer);
            foreach (EffectPass pass in _effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // The count is in triangles, two per particle: 20 for 10 live particles.
                _device.DrawPrimitives(PrimitiveType.TriangleList, 0, _liveParticles * 2);
            }
        }

        internal void Dispose()
        {
            _vertexBuffer.Dispose();
        }
    }
}
