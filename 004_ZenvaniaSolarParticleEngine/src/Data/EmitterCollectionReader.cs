/*
 * Turns an effect file, stored as raw XML in the content stream, into an EmitterCollectionInfo.
 * Read checks the root and walks every Emitter element. ReadEmitter fills an EmitterSettings from
 * fixed child elements, and ReadTypeSettings builds the shape subtype named by EmitterType. Float,
 * Enum, Vector and Colour do the parsing, so a missing element throws NullReferenceException and
 * unparsable text throws from the Parse call, which fails the whole load.
 */
using System;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEngine.Collections;
using Zenvania.Solar.ParticleEngine.Emitters;

namespace Zenvania.Solar.ParticleEngine.Data
{
    /// <summary>
    /// Reads the effect file that the pipeline's EffectCollectionWriter put on the stream as raw XML,
    /// in the editor's format: one EmitterInfo per Emitter element.
    /// </summary>
    public class EmitterCollectionReader : ContentTypeReader<EmitterCollectionInfo>
    {
        protected override EmitterCollectionInfo Read(ContentReader input, EmitterCollectionInfo existingInstance)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, DTDs or external entities named in the file are not fetched while
            // loading.
            doc.XmlResolver = null;
            doc.Load(input.BaseStream);
            // Looks only at the root's direct children and takes the first one with this name.
            XmlElement collection = doc.DocumentElement["EmitterCollection"];
            if (doc.DocumentElement.Name != "XNAContent" || collection == null)
                throw new ContentLoadException("Not an effect collection: no XNAContent/EmitterCollection element.");

            // A passed-in instance is appended to, not cleared.
            EmitterCollectionInfo info = existingInstance ?? new EmitterCollectionInfo();
            // GetElementsByTagName matches Emitter elements at any depth under the collection, in
            // document order.
            foreach (XmlElement emitter in collection.GetElementsByTagName("Emitter"))
                info.Add(ReadEmitter(emitter));
            return info;
        }

        static EmitterInfo ReadEmitter(XmlElement e)
        {
            // MaxParticles must parse as an unsigned integer; the particle system sizes its vertex
            // array from it.
            EmitterSettings s = new EmitterSettings(uint.Parse(e["MaxParticles"].InnerText));
            s.EmitterName = e["Name"].InnerText;
            s.TextureName = e["TextureName"].InnerText;
            s.ParticlesPerSecond = Float(e, "ParticlesPerSecond");
            s.Duration = TimeSpan.Parse(e["Duration"].InnerText);
            s.DurationRandomness = Float(e, "DurationRandomness");
            s.Enabled = bool.Parse(e["Enabled"].InnerText);
            // Offset comes from the X, Y and Z attributes on Position/Offset.
            s.Offset = Vector(e["Position"]["Offset"]);

            XmlElement velocity = e["Velocity"];
            s.MinHorizontalVelocity = Float(velocity, "MinHorizontal");
            s.MaxHorizontalVelocity = Float(velocity, "MaxHorizontal");
            s.MinVerticalVelocity = Float(velocity, "MinVertical");
            s.MaxVerticalVelocity = Float(velocity, "MaxVertical");
            s.EmitterVelocitySensitivity = Float(velocity, "Sensitivity");
            // The element named Falloff fills EndVelocity.
            s.EndVelocity = Float(velocity, "Falloff");
            s.Gravity = Vector(velocity["Gravity"]);

            s.MinColor = Colour(e["Color"]["MinColor"]);
            s.MaxColor = Colour(e["Color"]["MaxColor"]);
            // The Emitter's own Rotation holds the rotate speeds.
            s.MinRotateSpeed = Float(e["Rotation"], "MinRotateSpeed");
            s.MaxRotateSpeed = Float(e["Rotation"], "MaxRotateSpeed");

            XmlElement size = e["Size"];
            s.MinStartSize = Float(size, "MinStartSize");
            s.MaxStartSize = Float(size, "MaxStartSize");
            s.MinEndSize = Float(size, "MinEndSize");
            s.MaxEndSize = Float(size, "MaxEndSize");

            XmlElement blend = e["Blend"];
            s.AlphaSourceBlend = Enum<Blend>(blend, "AlphaSourceBlend");
            s.AlphaDestinationBlend = Enum<Blend>(blend, "AlphaDestinationBlend");
            s.AlphaBlendFunction = Enum<BlendFunction>(blend, "AlphaBlendFunction");
            s.ColorSourceBlend = Enum<Blend>(blend, "ColorSourceBlend");
            s.ColorDestinationBlend = Enum<Blend>(blend, "ColorDestinationBlend");
            s.ColorBlendFunction = Enum<BlendFunction>(blend, "ColorBlendFunction");
            s.BlendFactor = Colour(blend["BlendFactor"]);

            return new EmitterInfo { Settings = s, EmitterTypeSettings = ReadTypeSettings(e["EmitterTypeSettings"]) };
        }

        static EmitterTypeSettings ReadTypeSettings(XmlElement t)
        {
            // Enum.Parse is case-sensitive. An unknown name throws, while numeric text parses even
            // when undefined and then falls to the point default.
            switch (Enum<EmitterType>(t, "EmitterType"))
            {
                case EmitterType.Circle:
                    // The start and end angles are set after construction; equal values later mean
                    // a full circle in CircleEmitter.
                    return new CircleEmitterTypeSettings(Float(t, "Radius"), bool.Parse(t["RadiateOutward"].InnerText))
                    {
                        StartAngle = Float(t, "StartAngle"),
                        EndAngle = Float(t, "EndAngle")
                    };
                case EmitterType.Line:
                    return new LineEmitterTypeSettings(Float(t, "LineLength"), Float(t, "Rotation"), bool.Parse(t["PerpendicularVelocity"].InnerText));
                case EmitterType.Rectangle:
                    XmlElement r = t["Rectangle"];
                    // The rectangle's position and size are attributes on the Rectangle element.
                    RectangleF rectangle = new RectangleF { X = Float(r, "@X"), Y = Float(r, "@Y"), Width = Float(r, "@Width"), Height = Float(r, "@Height") };
                    return new RectangleEmitterTypeSettings(rectangle, Float(t, "Rotation"), bool.Parse(t["RotateVelocity"].InnerText))
                    {
                        CreateOnEdge = bool.Parse(t["CreateOnEdge"].InnerText)
                    };
                default:
                    PointEmitterTypeSettings point = new PointEmitterTypeSettings();
                    // Either spelling is accepted; with neither, the constructor's default stays.
                    XmlElement elliptical = t["EllipticalVelocity"] ?? t["ElipticalVelocity"];
                    if (elliptical != null)
                        point.EllipticalVelocity = bool.Parse(elliptical.InnerText);
                    return point;
            }
        }

        /// <summary>
        /// A child element's text, or with a leading @ an attribute's value, as a float.
        /// </summary>
        static float Float(XmlElement node, string name)
        {
            // A missing child element throws NullReferenceException before any parsing.
            return float.Parse(name[0] == '@' ? node.GetAttribute(name.Substring(1)) : node[name].InnerText);
        }

        static T Enum<T>(XmlElement node, string name)
        {
            // The text must name a member of T exactly.
            return (T)System.Enum.Parse(typeof(T), node[name].InnerText);
        }

        static Vector3 Vector(XmlElement node)
        {
            return new Vector3(Float(node, "@X"), Float(node, "@Y"), Float(node, "@Z"));
        }

        static Color Colour(XmlElement node)
        {
            // The channels are integer attributes R, G, B and A.
            return new Color(int.Parse(node.GetAttribute("R")), int.Parse(node.GetAttribute("G")), int.Parse(node.GetAttribute("B")), int.Parse(node.GetAttribute("A")));
        }
    }
}
