/*
 * Keeps an effect's emitters in one list and passes each call on to every emitter in list order:
 * Position places them all, SetGravity sets one gravity for all, and Update and Draw run each
 * emitter once.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEngine.Emitters;

namespace Zenvania.Solar.ParticleEngine.Collections
{
    /// <summary>
    /// The emitters of one effect, placed together.
    /// </summary>
    public class EmitterCollection : List<Emitter>
    {
        Vector3 _position;

        /// <summary>
        /// Setting it places each emitter at this position plus that emitter's Offset.
        /// </summary>
        public Vector3 Position
        {
            get { return _position; }
            set
            {
                // Stored before the loop, so the getter returns the value even when the list is
                // empty. An emitter added later keeps its own position until Position is set
                // again.
                _position = value;
                foreach (Emitter emitter in this)
                    emitter.Position = value + emitter.ParticleSystem.Settings.Offset;
            }
        }

        public void SetGravity(Vector3 gravity)
        {
            // Writes into each emitter's particle system settings. For example, (0, -9.8, 0) gives
            // every emitter that gravity until one of them is changed.
            foreach (Emitter emitter in this)
                emitter.ParticleSystem.Settings.Gravity = gravity;
        }

        public void Update(float dt)
        {
            foreach (Emitter emitter in this)
                emitter.Update(dt);
        }

        public void Draw(GraphicsDevice device, float dt)
        {
            foreach (Emitter emitter in this)
                emitter.Draw();
        }
    }
}
