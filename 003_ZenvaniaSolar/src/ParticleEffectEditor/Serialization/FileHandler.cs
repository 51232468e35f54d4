/*
 * Saves an EmitterCollection as an XML file and reads such a file back into a list of
 * OutputSettings, one per emitter. WriteFile builds an XNAContent root holding one
 * EmitterCollection element, with an Emitter child per emitter: first a block picked by
 * EmitterType, then fixed groups taken from the emitter's ParticleSystem.Settings. ReadFile loads
 * the file, takes the root's first child as the collection and maps each Emitter's children back
 * by element name. It hands the type block to ParseEmitterTypeSettings and coordinate triples to
 * ParseVector3. Values are written with ToString and read with the matching Parse, so element and
 * attribute names must stay the same on both sides.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEngine;
using Zenvania.Solar.ParticleEngine.Collections;
using Zenvania.Solar.ParticleEngine.Emitters;

namespace Zenvania.Solar.ParticleEffectEditor.Serialization
{
    /// <summary>
    /// Holds no state: each call builds or loads its own XmlDocument, so the methods can be called
    /// in any order and need no setup.
    /// </summary>
    internal static class FileHandler
    {
        /// <summary>
        /// Writes the emitter collection to file
        /// </summary>
        public static void WriteFile(string file, EmitterCollection eColl)
        {
            // The whole tree is built in memory and reaches disk only at the final Save, so an
            // exception part way through never opens the target file.
            XmlDocument doc = new XmlDocument();
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement elem = doc.CreateElement("XNAContent");


            // DocumentElement is still null here, so InsertBefore puts the declaration at the end
            // of the empty document; appending the root afterwards keeps the declaration first,
            // where XML requires it.
            doc.InsertBefore(dec, doc.DocumentElement);
            doc.AppendChild(elem);

            // ReadFile takes the root's first child node as this element, so nothing may be
            // appended to the root ahead of it.
            XmlElement emitterCollection = doc.CreateElement("EmitterCollection");
            elem.AppendChild(emitterCollection);

            // Emitters are written in the collection's enumeration order, and ReadFile returns its
            // OutputSettings in that same order.
            foreach (Emitter item in eColl)
            {
                XmlElement EmitterAsset = doc.CreateElement("Emitter");
                emitterCollection.AppendChild(EmitterAsset);

                XmlElement name = doc.CreateElement("Name");
                name.InnerText = item.EmitterName;
                EmitterAsset.AppendChild(name);

                // Each handled branch below writes an EmitterType child first, whose text is the
                // enum member name; ParseEmitterTypeSettings looks that child up to decide which
                // fields to read.
                XmlElement etypeSet = doc.CreateElement("EmitterTypeSettings");
                EmitterAsset.AppendChild(etypeSet);

                switch (item.EmitterType)
                {
                    case EmitterType.Circle:
                        // The cast relies on EmitterType matching the concrete emitter class; an
                        // emitter that reports Circle but is not a CircleEmitter throws
                        // InvalidCastException here, and the save is abandoned.
                        CircleEmitterTypeSettings cSet = ((CircleEmitter)item).EmitterTypeSettings;
                        XmlElement circle = doc.CreateElement("EmitterType");
                        circle.InnerText = item.EmitterType.ToString();
                        etypeSet.AppendChild(circle);

                        circle = doc.CreateElement("Radius");
                        // Numbers and booleans are stored as their ToString text, so a radius of
                        // 12.5 becomes "12.5" and true becomes "True", which float.Parse and
                        // bool.Parse read back.
                        circle.InnerText = cSet.Radius.ToString();
                        etypeSet.AppendChild(circle);

                        circle = doc.CreateElement("RadiateOutward");
                        circle.InnerText = cSet.RadiateOutward.ToString();
                        etypeSet.AppendChild(circle);

                        circle = doc.CreateElement("StartAngle");
                        circle.InnerText = cSet.StartAngle.ToString();
                        etypeSet.AppendChild(circle);

                        circle = doc.CreateElement("EndAngle");
                        circle.InnerText = cSet.EndAngle.ToString();
                        etypeSet.AppendChild(circle);
                        break;
                    case EmitterType.Line:
                        LineEmitterTypeSettings lSet = ((LineEmitter)item).EmitterTypeSettings;
                        XmlElement line = doc.CreateElement("EmitterType");
                        line.InnerText = item.EmitterType.ToString();
                        etypeSet.AppendChild(line);

                        line = doc.CreateElement("LineLength");
                        line.InnerText = lSet.LineLength.ToString();
                        etypeSet.AppendChild(line);

                        // This Rotation sits inside EmitterTypeSettings, so it does not clash with
                        // the emitter-level Rotation group written later; ReadFile's main switch
                        // sees only direct children of Emitter.
                        line = doc.CreateElement("Rotation");
                        line.InnerText = lSet.Rotation.ToString();
                        etypeSet.AppendChild(line);

                        line = doc.CreateElement("PerpendicularVelocity");
                        line.InnerText = lSet.PerpendicularVelocity.ToString();
                        etypeSet.AppendChild(line);
                        break;
                    case EmitterType.Point:
                        PointEmitterTypeSettings pSet = ((PointEmitter)item).EmitterTypeSettings;
                        XmlElement point = doc.CreateElement("EmitterType");
                        point.InnerText = item.EmitterType.ToString();
                        etypeSet.AppendChild(point);

                        // The element is written with the spelling ElipticalVelocity;
                        // ParseEmitterTypeSettings accepts this spelling as well as
                        // EllipticalVelocity.
                        point = doc.CreateElement("ElipticalVelocity");
                        point.InnerText = pSet.EllipticalVelocity.ToString();
                        etypeSet.AppendChild(point);
                        break;
                    case EmitterType.Rectangle:
                        RectangleEmitterTypeSettings rSet = ((RectangleEmitter)item).EmitterTypeSettings;
                        XmlElement square = doc.CreateElement("EmitterType");
                        square.InnerText = item.EmitterType.ToString();
                        etypeSet.AppendChild(square);

                        // The four rectangle values go into attributes of a single element rather
                        // than into child elements, and are read back from those attributes by
                        // name.
                        square = doc.CreateElement("Rectangle");
                        square.Attributes.Append(doc.CreateAttribute("X"));
                        square.Attributes.Append(doc.CreateAttribute("Y"));
                        square.Attributes.Append(doc.CreateAttribute("Width"));
                        square.Attributes.Append(doc.CreateAttribute("Height"));
                        square.Attributes["X"].Value = rSet.Rectangle.X.ToString();
                        square.Attributes["Y"].Value = rSet.Rectangle.Y.ToString();
                        square.Attributes["Width"].Value = rSet.Rectangle.Width.ToString();
                        square.Attributes["Height"].Value = rSet.Rectangle.Height.ToString();
                        etypeSet.AppendChild(square);

                        square = doc.CreateElement("Rotation");
                        square.InnerText = rSet.Rotation.ToString();
                        etypeSet.AppendChild(square);

                        square = doc.CreateElement("CreateOnEdge");
                        square.InnerText = rSet.CreateOnEdge.ToString();
                        etypeSet.AppendChild(square);

                        square = doc.CreateElement("RotateVelocity");
                        square.InnerText = rSet.RotateVelocity.ToString();
                        etypeSet.AppendChild(square);
                        break;
                    // Any other emitter type gets an EmitterTypeSettings element with no children,
                    // not even an EmitterType.
                    default:
                        break;
                }


                // From here on every value comes from the emitter's ParticleSystem.Settings, and
                // the layout is the same for every emitter type.
                XmlElement texName = doc.CreateElement("TextureName");
                texName.InnerText = item.ParticleSystem.Settings.TextureName.ToString();
                EmitterAsset.AppendChild(texName);

                XmlElement mParticles = doc.CreateElement("MaxParticles");
                mParticles.InnerText = item.ParticleSystem.Settings.MaxParticles.ToString();
                EmitterAsset.AppendChild(mParticles);

                XmlElement pSecond = doc.CreateElement("ParticlesPerSecond");
                pSecond.InnerText = item.ParticleSystem.Settings.ParticlesPerSecond.ToString();
                EmitterAsset.AppendChild(pSecond);

                // Duration is a TimeSpan written in its default text form, for example
                // "00:00:02.5000000" for 2.5 seconds, which TimeSpan.Parse in ReadFile accepts.
                XmlElement duration = doc.CreateElement("Duration");
                duration.InnerText = item.ParticleSystem.Settings.Duration.ToString();
                EmitterAsset.AppendChild(duration);

                XmlElement durateRandom = doc.CreateElement("DurationRandomness");
                durateRandom.InnerText = item.ParticleSystem.Settings.DurationRandomness.ToString();
                EmitterAsset.AppendChild(durateRandom);

                XmlElement enabled = doc.CreateElement("Enabled");
                enabled.InnerText = item.ParticleSystem.Settings.Enabled.ToString();
                EmitterAsset.AppendChild(enabled);

                // Position wraps a single Offset child whose X, Y and Z attributes are read back
                // by ParseVector3.
                XmlElement position = doc.CreateElement("Position");
                EmitterAsset.AppendChild(position);
                XmlElement pog = doc.CreateElement("Offset");
                pog.Attributes.Append(doc.CreateAttribute("X"));
                pog.Attributes.Append(doc.CreateAttribute("Y"));
                pog.Attributes.Append(doc.CreateAttribute("Z"));
                pog.Attributes["X"].Value = item.ParticleSystem.Settings.Offset.X.ToString();
                pog.Attributes["Y"].Value = item.ParticleSystem.Settings.Offset.Y.ToString();
                pog.Attributes["Z"].Value = item.ParticleSystem.Settings.Offset.Z.ToString();
                position.AppendChild(pog);

                XmlElement velocity = doc.CreateElement("Velocity");
                EmitterAsset.AppendChild(velocity);
                XmlElement vog = doc.CreateElement("MinHorizontal");
                vog.InnerText = item.ParticleSystem.Settings.MinHorizontalVelocity.ToString();
                velocity.AppendChild(vog);
                vog = doc.CreateElement("MaxHorizontal");
                vog.InnerText = item.ParticleSystem.Settings.MaxHorizontalVelocity.ToString();
                velocity.AppendChild(vog);
                vog = doc.CreateElement("MinVertical");
                vog.InnerText = item.ParticleSystem.Settings.MinVerticalVelocity.ToString();
                velocity.AppendChild(vog);
                vog = doc.CreateElement("MaxVertical");
                vog.InnerText = item.ParticleSystem.Settings.MaxVerticalVelocity.ToString();
                velocity.AppendChild(vog);
                // Sensitivity and Falloff are the stored names for EmitterVelocitySensitivity and
                // EndVelocity; ReadFile maps them back under these names.
                vog = doc.CreateElement("Sensitivity");
                vog.InnerText = item.ParticleSystem.Settings.EmitterVelocitySensitivity.ToString();
                velocity.AppendChild(vog);
                vog = doc.CreateElement("Falloff");
                vog.InnerText = item.ParticleSystem.Settings.EndVelocity.ToString();
                velocity.AppendChild(vog);
                // Gravity is a Vector3 stored as X, Y and Z attributes, the same layout as Offset,
                // so ParseVector3 reads both.
                vog = doc.CreateElement("Gravity");
                vog.Attributes.Append(doc.CreateAttribute("X"));
                vog.Attributes.Append(doc.CreateAttribute("Y"));
                vog.Attributes.Append(doc.CreateAttribute("Z"));
                vog.Attributes["X"].Value = item.ParticleSystem.Settings.Gravity.X.ToString();
                vog.Attributes["Y"].Value = item.ParticleSystem.Settings.Gravity.Y.ToString();
                vog.Attributes["Z"].Value = item.ParticleSystem.Settings.Gravity.Z.ToString();
                velocity.AppendChild(vog);

                // Each channel is a byte, so the attribute text is a whole number from 0 to 255;
                // opaque red, for example, gives A="255" R="255" G="0" B="0".
                XmlElement color = doc.CreateElement("Color");
                EmitterAsset.AppendChild(color);
                vog = doc.CreateElement("MinColor");
                vog.Attributes.Append(doc.CreateAttribute("A"));
                vog.Attributes.Append(doc.CreateAttribute("R"));
                vog.Attributes.Append(doc.CreateAttribute("G"));
                vog.Attributes.Append(doc.CreateAttribute("B"));
                vog.Attributes["A"].Value = item.ParticleSystem.Settings.MinColor.A.ToString();
                vog.Attributes["R"].Value = item.ParticleSystem.Settings.MinColor.R.ToString();
                vog.Attributes["G"].Value = item.ParticleSystem.Settings.MinColor.G.ToString();
                vog.Attributes["B"].Value = item.ParticleSystem.Settings.MinColor.B.ToString();
                color.AppendChild(vog);
                vog = doc.CreateElement("MaxColor");
                vog.Attributes.Append(doc.CreateAttribute("A"));
                vog.Attributes.Append(doc.CreateAttribute("R"));
                vog.Attributes.Append(doc.CreateAttribute("G"));
                vog.Attributes.Append(doc.CreateAttribute("B"));
                vog.Attributes["A"].Value = item.ParticleSystem.Settings.MaxColor.A.ToString();
                vog.Attributes["R"].Value = item.ParticleSystem.Settings.MaxColor.R.ToString();
                vog.Attributes["G"].Value = item.ParticleSystem.Settings.MaxColor.G.ToString();
                vog.Attributes["B"].Value = item.ParticleSystem.Settings.MaxColor.B.ToString();
                color.AppendChild(vog);

                XmlElement rotate = doc.CreateElement("Rotation");
                EmitterAsset.AppendChild(rotate);
                XmlElement rog = doc.CreateElement("MinRotateSpeed");
                rog.InnerText = item.ParticleSystem.Settings.MinRotateSpeed.ToString();
                rotate.AppendChild(rog);
                rog = doc.CreateElement("MaxRotateSpeed");
                rog.InnerText = item.ParticleSystem.Settings.MaxRotateSpeed.ToString();
                rotate.AppendChild(rog);

                XmlElement size = doc.CreateElement("Size");
                EmitterAsset.AppendChild(size);
                XmlElement sog = doc.CreateElement("MinStartSize");
                sog.InnerText = item.ParticleSystem.Settings.MinStartSize.ToString();
                size.AppendChild(sog);
                sog = doc.CreateElement("MaxStartSize");
                sog.InnerText = item.ParticleSystem.Settings.MaxStartSize.ToString();
                size.AppendChild(sog);
                sog = doc.CreateElement("MinEndSize");
                sog.InnerText = item.ParticleSystem.Settings.MinEndSize.ToString();
                size.AppendChild(sog);
                sog = doc.CreateElement("MaxEndSize");
                sog.InnerText = item.ParticleSystem.Settings.MaxEndSize.ToString();
                size.AppendChild(sog);

                // Blend modes and functions are stored as enum member names so that Enum.Parse can
                // restore them; renaming an enum member would make files that hold the old name
                // fail to load.
                XmlElement blendSettings = doc.CreateElement("Blend");
                EmitterAsset.AppendChild(blendSettings);
                XmlElement bsog = doc.CreateElement("AlphaSourceBlend");
                bsog.InnerText = item.ParticleSystem.Settings.AlphaSourceBlend.ToString();
                blendSettings.AppendChild(bsog);
                bsog = doc.CreateElement("AlphaDestinationBlend");
                bsog.InnerText = item.ParticleSystem.Settings.AlphaDestinationBlend.ToString();
                blendSettings.AppendChild(bsog);
                bsog = doc.CreateElement("AlphaBlendFunction");
                bsog.InnerText = item.ParticleSystem.Settings.AlphaBlendFunction.ToString();
                blendSettings.AppendChild(bsog);
                bsog = doc.CreateElement("ColorBlendFunction");
                bsog.InnerText = item.ParticleSystem.Settings.ColorBlendFunction.ToString();
                blendSettings.AppendChild(bsog);
                bsog = doc.CreateElement("ColorDestinationBlend");
                bsog.InnerText = item.ParticleSystem.Settings.ColorDestinationBlend.ToString();
                blendSettings.AppendChild(bsog);
                bsog = doc.CreateElement("ColorSourceBlend");
                bsog.InnerText = item.ParticleSystem.Settings.ColorSourceBlend.ToString();
                blendSettings.AppendChild(bsog);
                bsog = doc.CreateElement("BlendFactor");
                bsog.Attributes.Append(doc.CreateAttribute("A"));
                bsog.Attributes.Append(doc.CreateAttribute("R"));
                bsog.Attributes.Append(doc.CreateAttribute("G"));
                bsog.Attributes.Append(doc.CreateAttribute("B"));
                bsog.Attributes["A"].Value = item.ParticleSystem.Settings.BlendFactor.A.ToString();
                bsog.Attributes["R"].Value = item.ParticleSystem.Settings.BlendFactor.R.ToString();
                bsog.Attributes["G"].Value = item.ParticleSystem.Settings.BlendFactor.G.ToString();
                bsog.Attributes["B"].Value = item.ParticleSystem.Settings.BlendFactor.B.ToString();
                blendSettings.AppendChild(bsog);
            }
            // Save writes the finished tree to the given path and replaces any existing file with
            // that name.
            doc.Save(file);
        }

        /// <summary>
        /// Returns one OutputSettings per Emitter element through o, in file order; malformed input
        /// makes the method throw instead of returning a partial list.
        /// </summary>
        public static void ReadFile(string file, out List<OutputSettings> o)
        {
            o = new List<OutputSettings>();
            XmlDocument doc = new XmlDocument();
            // With no resolver, Load does not fetch external resources such as a DTD named by the
            // file.
            doc.XmlResolver = null;
            doc.Load(file);
            XmlElement root = doc.DocumentElement;
            // Takes the first child node of the root as the collection, which matches the layout
            // WriteFile produces; the cast throws if that first node is not an element, for
            // example a comment.
            XmlElement eColl = (XmlElement)root.ChildNodes[0];

            foreach (XmlNode eNode in eColl.ChildNodes)
            {
                OutputSettings oSet = new OutputSettings();
                // Children are matched by element name, so their order does not matter, unknown
                // names are skipped, and a setting whose element is absent keeps the value the new
                // OutputSettings already holds.
                foreach (XmlNode SettingNode in eNode.ChildNodes)
                {
                    switch (SettingNode.Name)
                    {
                        case "Name":
                            oSet.EmitterName = SettingNode.InnerText;
                            break;
                        case "TextureName":
                            oSet.TextureName = SettingNode.InnerText;
                            break;
                        case "EmitterTypeSettings":
                            oSet.EmitterTypeSettings = ParseEmitterTypeSettings((XmlElement)SettingNode);
                            // EmitterType is copied from the parsed type settings so that the two
                            // agree for this entry.
                            oSet.EmitterType = oSet.EmitterTypeSettings.EmitterType;
                            break;
                        case "MaxParticles":
                            // uint.Parse rejects negative text such as "-1" with an
                            // OverflowException.
                            oSet.MaxParticles = uint.Parse(SettingNode.InnerText);
                            break;
                        case "ParticlesPerSecond":
                            oSet.ParticlesPerSecond = float.Parse(SettingNode.InnerText);
                            break;
                        case "Duration":
                            // Reads the TimeSpan text that WriteFile produced; "00:00:02.5000000",
                            // for example, gives 2.5 seconds.
                            oSet.Duration = System.TimeSpan.Parse(SettingNode.InnerText);
                            break;
                        case "DurationRandomness":
                            oSet.DurationRandomness = float.Parse(SettingNode.InnerText);
                            break;
                        case "Enabled":
                            // bool.Parse accepts "True" and "False" in any letter case, which
                            // covers the form bool.ToString writes.
                            oSet.Enabled = bool.Parse(SettingNode.InnerText);
                            break;
                        // Only the Offset child is read; if it is missing, ParseVector3 receives
                        // null and throws a NullReferenceException.
                        case "Position":
                            oSet.Offset = ParseVector3(SettingNode["Offset"]);
                            break;
                        case "Velocity":
                            // Each indexer returns the first child element with that name, or
                            // null, so a missing child throws a NullReferenceException when its
                            // InnerText is read.
                            oSet.MinHorizontalVelocity = float.Parse(SettingNode["MinHorizontal"].InnerText);
                            oSet.MaxHorizontalVelocity = float.Parse(SettingNode["MaxHorizontal"].InnerText);
                            oSet.MinVerticalVelocity = float.Parse(SettingNode["MinVertical"].InnerText);
                            oSet.MaxVerticalVelocity = float.Parse(SettingNode["MaxVertical"].InnerText);
                            oSet.EmitterVelocitySensitivity = float.Parse(SettingNode["Sensitivity"].InnerText);
                            oSet.EndVelocity = float.Parse(SettingNode["Falloff"].InnerText);
                            oSet.Gravity = ParseVector3(SettingNode["Gravity"]);
                            break;
                        case "Color":
                            XmlElement node = SettingNode["MinColor"];
                            // Color is a struct, so assigning it to MinColor copies the value, and
                            // reusing the same local for MaxColor below leaves MinColor unchanged.
                            Color color = new Color();
                            // byte.Parse throws an OverflowException for text outside 0 to 255,
                            // such as "256".
                            color.A = byte.Parse(node.Attributes["A"].Value);
                            color.R = byte.Parse(node.Attributes["R"].Value);
                            color.G = byte.Parse(node.Attributes["G"].Value);
                            color.B = byte.Parse(node.Attributes["B"].Value);
                            oSet.MinColor = color;
                            node = SettingNode["MaxColor"];
                            color.A = byte.Parse(node.Attributes["A"].Value);
                            color.R = byte.Parse(node.Attributes["R"].Value);
                            color.G = byte.Parse(node.Attributes["G"].Value);
                            color.B = byte.Parse(node.Attributes["B"].Value);
                            oSet.MaxColor = color;
                            break;
                        // This is the emitter-level rotation speed group; the type-level Rotation
                        // inside EmitterTypeSettings is read by ParseEmitterTypeSettings instead.
                        case "Rotation":
                            oSet.MinRotateSpeed = float.Parse(SettingNode["MinRotateSpeed"].InnerText);
                            oSet.MaxRotateSpeed = float.Parse(SettingNode["MaxRotateSpeed"].InnerText);
                            break;
                        case "Size":
                            oSet.MinStartSize = float.Parse(SettingNode["MinStartSize"].InnerText);
                            oSet.MaxStartSize = float.Parse(SettingNode["MaxStartSize"].InnerText);
                            oSet.MinEndSize = float.Parse(SettingNode["MinEndSize"].InnerText);
                            oSet.MaxEndSize = float.Parse(SettingNode["MaxEndSize"].InnerText);
                            break;
                        case "Blend":
                            // Enum.Parse takes the member names WriteFile stored, matching letter
                            // case exactly, and throws an ArgumentException for an unknown name.
                            oSet.AlphaSourceBlend = (Blend)System.Enum.Parse(typeof(Blend), SettingNode["AlphaSourceBlend"].InnerText);
                            oSet.AlphaDestinationBlend = (Blend)System.Enum.Parse(typeof(Blend), SettingNode["AlphaDestinationBlend"].InnerText);
                            oSet.AlphaBlendFunction = (BlendFunction)System.Enum.Parse(typeof(BlendFunction), SettingNode["AlphaBlendFunction"].InnerText);
                            oSet.ColorBlendFunction = (BlendFunction)System.Enum.Parse(typeof(BlendFunction), SettingNode["ColorBlendFunction"].InnerText);
                            oSet.ColorDestinationBlend = (Blend)System.Enum.Parse(typeof(Blend), SettingNode["ColorDestinationBlend"].InnerText);
                            oSet.ColorSourceBlend = (Blend)System.Enum.Parse(typeof(Blend), SettingNode["ColorSourceBlend"].InnerText);
                            XmlElement bElem = SettingNode["BlendFactor"];
                            // BlendFactor uses the same A, R, G, B attribute layout as the two
                            // colours and is built in a single initializer.
                            oSet.BlendFactor = new Color { A = byte.Parse(bElem.Attributes["A"].Value), R = byte.Parse(bElem.Attributes["R"].Value), G = byte.Parse(bElem.Attributes["G"].Value), B = byte.Parse(bElem.Attributes["B"].Value) };
                            break;
                        default:
                            break;
                    }
                }
                // The entry is added even when none of its children were recognised; it then holds
                // only the defaults of a new OutputSettings.
                o.Add(oSet);
            }
        }

        /// <summary>
        /// Reads the X, Y and Z attributes written for Offset and Gravity; a missing attribute
        /// makes the indexer return null, and reading Value then throws.
        /// </summary>
        private static Vector3 ParseVector3(XmlElement node)
        {
            return new Vector3 { X = float.Parse(node.Attributes["X"].Value), Y = float.Parse(node.Attributes["Y"].Value), Z = float.Parse(node.Attributes["Z"].Value) };
        }

        private static EmitterTypeSettings ParseEmitterTypeSettings(XmlElement node)
        {
            // GetElementsByTagName searches all descendants in document order, and the first
            // EmitterType it finds decides the type; if there is none, the list indexer gives null
            // and reading InnerText throws.
            XmlElement typeNode = (XmlElement)node.GetElementsByTagName("EmitterType")[0];
            EmitterType type = (EmitterType)System.Enum.Parse(typeof(EmitterType), typeNode.InnerText);

            // A plain EmitterTypeSettings is created first and is what gets returned for any type
            // not handled below; each handled case replaces it with its own subclass.
            EmitterTypeSettings etSet = new EmitterTypeSettings(type);

            switch (type)
            {
                case EmitterType.Circle:
                    CircleEmitterTypeSettings cSet = new CircleEmitterTypeSettings(0f, false);
                    // Each field is read by element name from the EmitterTypeSettings block and
                    // assigned after construction, so the order of these elements in the file does
                    // not matter.
                    cSet.Radius = float.Parse(node["Radius"].InnerText);
                    cSet.RadiateOutward = bool.Parse(node["RadiateOutward"].InnerText);
                    cSet.StartAngle = float.Parse(node["StartAngle"].InnerText);
                    cSet.EndAngle = float.Parse(node["EndAngle"].InnerText);
                    etSet = cSet;
                    break;
                case EmitterType.Line:
                    LineEmitterTypeSettings lSet = new LineEmitterTypeSettings(0f, 0f, false);
                    lSet.LineLength = float.Parse(node["LineLength"].InnerText);
                    lSet.PerpendicularVelocity = bool.Parse(node["PerpendicularVelocity"].InnerText);
                    lSet.Rotation = float.Parse(node["Rotation"].InnerText);
                    etSet = lSet;
                    break;
                case EmitterType.Point:
                    PointEmitterTypeSettings pSet = new PointEmitterTypeSettings();
                    // Either spelling is accepted, and EllipticalVelocity wins when both are
                    // present, while WriteFile emits ElipticalVelocity; if neither exists, the
                    // flag keeps whatever the PointEmitterTypeSettings constructor set.
                    XmlNode elliptical = node["EllipticalVelocity"] ?? node["ElipticalVelocity"];
                    if (elliptical != null)
                    {
                        pSet.EllipticalVelocity = bool.Parse(elliptical.InnerText);
                    }
                    etSet = pSet;
                    break;
                case EmitterType.Rectangle:
                    RectangleEmitterTypeSettings rSet = new RectangleEmitterTypeSettings(new RectangleF(), 0f, false);
                    // The rectangle is filled in a local and assigned to rSet.Rectangle once at
                    // the end, replacing the empty RectangleF passed to the constructor.
                    RectangleF rectangle = new RectangleF();
                    XmlElement tempRect = node["Rectangle"];
                    rectangle.X = float.Parse(tempRect.Attributes["X"].Value);
                    rectangle.Y = float.Parse(tempRect.Attributes["Y"].Value);
                    rectangle.Width = float.Parse(tempRect.Attributes["Width"].Value);
                    rectangle.Height = float.Parse(tempRect.Attributes["Height"].Value);
                    // This Rotation is the child of EmitterTypeSettings, not the emitter-level
                    // Rotation group that ReadFile parses for rotate speeds.
                    rSet.Rotation = float.Parse(node["Rotation"].InnerText);
                    rSet.RotateVelocity = bool.Parse(node["RotateVelocity"].InnerText);
                    rSet.CreateOnEdge = bool.Parse(node["CreateOnEdge"].InnerText);
                    rSet.Rectangle = rectangle;
                    etSet = rSet;
                    break;
                default:
                    break;
            }

            return etSet;
        }
    }
}
