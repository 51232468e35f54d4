/*
 * Builds concrete Emitter objects from emitter settings and shape settings.
 * CreateEmitterCollection loads each emitter's texture through content and hands off to
 * CreateEmitter, which picks the emitter class from the shape's EmitterType. The editor calls
 * CreateEmitter directly, with textures it loaded itself.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEngine.Collections;
using Zenvania.Solar.ParticleEngine.Emitters;

namespace Zenvania.Solar.ParticleEngine.Data
{
    /// <summary>
    /// Makes the emitters an effect file describes.
    /// </summary>
    public static class ParticleEffectImporter
    {
        /// <summary>
        /// One emitter per EmitterInfo, of its type, with its name, settings and shape settings; each
        /// texture is loaded through content by the settings' TextureName.
        /// </summary>
        public static void CreateEmitterCollection(GraphicsDevice graphics, Effect effect, ContentManager content,
            EmitterCollectionInfo info, Matrix view, Matrix proj, out EmitterCollection collection)
        {
            collection = new EmitterCollection();
            foreach (EmitterInfo emitter in info)
            {
                // ContentManager returns the cached asset for a name it has already loaded, so
                // emitters sharing a TextureName share one texture.
                Texture2D texture = content.Load<Texture2D>(emitter.Settings.TextureName);
                collection.Add(CreateEmitter(graphics, effect, emitter.Settings, emitter.EmitterTypeSettings, texture, view, proj));
            }
        }

        /// <summary>
        /// An emitter of the shape settings' type, emitting at the settings' rate from those shape settings.
        /// </summary>
        public static Emitter CreateEmitter(GraphicsDevice graphics, Effect effect, EmitterSettings settings,
            EmitterTypeSettings typeSettings, Texture2D texture, Matrix view, Matrix proj)
        {
            float rate = settings.ParticlesPerSecond;
            switch (typeSettings.EmitterType)
            {
                case EmitterType.Point:
                    // The constructor builds a default shape object, and the initializer then
                    // replaces it with the caller's. The emitter therefore uses that very
                    // instance, and later edits to it reach the emitter.
                    return new PointEmitter(graphics, effect, settings, texture, rate, view, proj)
                    {
                        EmitterTypeSettings = (PointEmitterTypeSettings)typeSettings
                    };
                case EmitterType.Circle:
                    CircleEmitterTypeSettings circle = (CircleEmitterTypeSettings)typeSettings;
                    // Radius and RadiateOutward also go through the constructor, but StartAngle
                    // and EndAngle arrive only with the assigned instance.
                    return new CircleEmitter(graphics, effect, settings, texture, rate, circle.Radius, circle.RadiateOutward, view, proj)
                    {
                        EmitterTypeSettings = circle
                    };
                case EmitterType.Line:
                    LineEmitterTypeSettings line = (LineEmitterTypeSettings)typeSettings;
                    return new LineEmitter(graphics, effect, settings, texture, rate, line.LineLength, line.Rotation, line.PerpendicularVelocity, view, proj)
                    {
                        EmitterTypeSettings = line
                    };
                case EmitterType.Rectangle:
                    RectangleEmitterTypeSettings rectangle = (RectangleEmitterTypeSettings)typeSettings;
                    // RotateVelocity and CreateOnEdge have no constructor parameter and reach the
                    // emitter only through the assigned instance.
                    return new RectangleEmitter(graphics, effect, settings, texture, rate, rectangle.Rectangle, rectangle.Rotation, view, proj)
                    {
                        EmitterTypeSettings = rectangle
                    };
                default:
                    // Any EmitterType other than the four handled here throws.
                    throw new ArgumentException("Unknown emitter type " + typeSettings.EmitterType);
            }
        }
    }
}
