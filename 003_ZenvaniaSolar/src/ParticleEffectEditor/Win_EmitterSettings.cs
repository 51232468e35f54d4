/*
 * Holds editable copies of particle emitter settings, with Category and Description attributes
 * that group and label them for a Windows Forms property grid. Win_EmitterSettings loads its
 * values from an engine EmitterSettings with SetFromEmitterSettings and writes them back with
 * GetEmitterSettings. Along the way it converts colors between the XNA and System.Drawing types.
 * The Win_*EmitterTypeSettings classes do the same for shape-specific settings. Each one fixes its
 * EmitterType through the base constructor and turns the engine's radian angles into degrees and
 * back. The rectangle variant also ties RadiateOutward to CreateOnEdge.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Xna.Framework.Graphics;
using Zenvania.Solar.ParticleEngine;
using Microsoft.Xna.Framework;
using Zenvania.Solar.ParticleEngine.Emitters;






namespace Zenvania.Solar.ParticleEffectEditor
{
    /// <summary>
    /// Values start at their type defaults, and MaxParticles starts at 100, until
    /// SetFromEmitterSettings loads a real emitter. Calling GetEmitterSettings before that hands
    /// those defaults to the target.
    /// </summary>
    public class Win_EmitterSettings
    {
        /// <summary>
        /// This is the backing field for the read-only MaxParticles. Only SetFromEmitterSettings
        /// changes it, and GetEmitterSettings never writes it back, so the particle cap cannot be
        /// edited through this object.
        /// </summary>
        private uint _maxParticles = 100;

        /// <summary>
        /// TextureName and EmitterName are public fields rather than properties, so a property grid
        /// does not list them and code must set them directly.
        /// </summary>
        public string TextureName;
        public string EmitterName;
        public uint MaxParticles { get { return _maxParticles; } }

        public float ParticlesPerSecond { get; set; }

        /// <summary>
        /// The Category and Description attributes only group and label the property in a property
        /// grid. They play no part in the copy methods.
        /// </summary>
        [CategoryAttribute("Position"), Description("The offset from the emitter position in which it fires")]
        public Vector3 Offset { get; set; }

        [CategoryAttribute("Life")]
        public TimeSpan Duration { get; set; }

        public bool Enabled { get; set; }

        [CategoryAttribute("Life")]
        public float DurationRandomness { get; set; } 

        [CategoryAttribute("Velocity")]
        public float EmitterVelocitySensitivity { get; set; }

        [CategoryAttribute("Velocity")]
        public float MinHorizontalVelocity { get; set; }

        [CategoryAttribute("Velocity")]
        public float MaxHorizontalVelocity { get; set; }

        [CategoryAttribute("Velocity")]
        public float MinVerticalVelocity { get; set; }

        [CategoryAttribute("Velocity")]
        public float MaxVerticalVelocity { get; set; }

        [CategoryAttribute("Velocity")]
        public float EndVelocity { get; set; }

        /// <summary>
        /// MinColor and MaxColor are stored as System.Drawing.Color, unlike BlendFactor, which
        /// stays an XNA Color. The copy methods convert these two between the types.
        /// </summary>
        [CategoryAttribute("Color")]
        [EditorAttribute(typeof(ColorDialog), typeof(ColorEditor))]
        public System.Drawing.Color MinColor { get; set; }

        [EditorAttribute(typeof(ColorDialog), typeof(ColorEditor))]
        [CategoryAttribute("Color")]
        public System.Drawing.Color MaxColor { get; set; }

        [CategoryAttribute("Color")]
        public float FadeIn { get; set; }

        [CategoryAttribute("Color")]
        public float FadeOut { get; set; }

        [CategoryAttribute("Color")]
        public float FadeMultiplierIn { get; set; }

        [CategoryAttribute("Color")]
        public float FadeMultiplierOut { get; set; }

        [CategoryAttribute("Rotation")]
        public float MinRotateSpeed { get; set; }

        [CategoryAttribute("Rotation")]
        public float MaxRotateSpeed { get; set; }

        [CategoryAttribute("Rotation")]
        public int RotationVariation { get; set; }

        [CategoryAttribute("Size")]
        public float MinStartSize { get; set; }

        [CategoryAttribute("Size")]
        public float MaxStartSize { get; set; }

        [CategoryAttribute("Size")]
        public float MinEndSize { get; set; }

        [CategoryAttribute("Size")]
        public float MaxEndSize { get; set; }

        [CategoryAttribute("Blend Options Color")]
        public Blend ColorSourceBlend { get; set; }

        [CategoryAttribute("Blend Options Color")]
        public Blend ColorDestinationBlend { get; set; }

        [CategoryAttribute("Blend Options Color")]
        public BlendFunction ColorBlendFunction { get; set; }

         [CategoryAttribute("Blend Options Alpha")]
        public Blend AlphaSourceBlend { get; set; }

        [CategoryAttribute("Blend Options Alpha")]
        public Blend AlphaDestinationBlend { get; set; }

        [CategoryAttribute("Blend Options Alpha")]
        public BlendFunction AlphaBlendFunction { get; set; }

        /// <summary>
        /// BlendFactor is copied both ways as is, with no conversion.
        /// </summary>
        [CategoryAttribute("Blend Options Alpha")]
        public Color BlendFactor { get; set; }

        [CategoryAttribute("Forces")]
        public Vector3 Gravity { get; set; }

        [CategoryAttribute("Forces")]
        public bool UseBlackHole { get; set; }
        [CategoryAttribute("Forces")]
        public Vector3 BlackHole_Position { get; set; }

        [CategoryAttribute("Forces")]
        public float BlackHole_Strength { get; set; }

         [CategoryAttribute("Forces")]
        public float RadialGravity { get; set; }

       



        /// <summary>
        /// Loads every value from an engine EmitterSettings, including the particle cap that has no
        /// setter here. Colors are rebuilt channel by channel because the two Color types order
        /// their arguments differently. For example, XNA R=255, G=128, B=0, A=200 becomes
        /// FromArgb(200, 255, 128, 0).
        /// </summary>
        public void SetFromEmitterSettings(EmitterSettings e)
        {
            AlphaSourceBlend = e.AlphaSourceBlend;
            AlphaDestinationBlend = e.AlphaDestinationBlend;
            AlphaBlendFunction = e.AlphaBlendFunction;
            BlendFactor = e.BlendFactor;
            ColorDestinationBlend = e.ColorDestinationBlend;
            ColorSourceBlend = e.ColorSourceBlend;
            ColorBlendFunction = e.ColorBlendFunction;
            Offset = e.Offset;
            Duration = e.Duration;
            DurationRandomness= e.DurationRandomness;
            EmitterName= e.EmitterName;
            EmitterVelocitySensitivity = e.EmitterVelocitySensitivity;
            Enabled= e.Enabled;
            EndVelocity= e.EndVelocity;
           
            MaxColor= System.Drawing.Color.FromArgb(e.MaxColor.A, e.MaxColor.R, e.MaxColor.G, e.MaxColor.B);
            MinColor = System.Drawing.Color.FromArgb(e.MinColor.A, e.MinColor.R, e.MinColor.G, e.MinColor.B);
            FadeIn= e.FadeIn;
            FadeOut= e.FadeOut;
            FadeMultiplierIn = e.FadeMultiplierIn;
            FadeMultiplierOut = e.FadeMultiplierOut;
            // Writes the backing field directly because MaxParticles has no setter.
            _maxParticles = e.MaxParticles;
            MaxEndSize= e.MaxEndSize;
            MaxHorizontalVelocity= e.MaxHorizontalVelocity;
            MaxRotateSpeed= e.MaxRotateSpeed;
            MaxStartSize= e.MaxStartSize;
            MaxVerticalVelocity= e.MaxVerticalVelocity;
            MinEndSize= e.MinEndSize;
            MinHorizontalVelocity= e.MinHorizontalVelocity;
            MinRotateSpeed= e.MinRotateSpeed;
            MinStartSize= e.MinStartSize;
            MinVerticalVelocity= e.MinVerticalVelocity;
            ParticlesPerSecond= e.ParticlesPerSecond;
            RotationVariation= e.RotationVariation;
            TextureName= e.TextureName;
            Gravity = e.Gravity;
            UseBlackHole = e.UseBlackHole;
            BlackHole_Position = e.BlackHole_Position;
            BlackHole_Strength = e.BlackHole_Strength;
            RadialGravity= e.RadialGravity;

        }


        /// <summary>
        /// Writes the edited values into an existing EmitterSettings supplied by the caller and
        /// leaves its MaxParticles as it was.
        /// </summary>
        public void GetEmitterSettings(EmitterSettings e)
        {
            e.AlphaSourceBlend= AlphaSourceBlend;
            e.AlphaDestinationBlend= AlphaDestinationBlend;
            e.AlphaBlendFunction= AlphaBlendFunction;
            e.BlendFactor= BlendFactor;
            e.ColorDestinationBlend= ColorDestinationBlend;
            e.ColorSourceBlend= ColorSourceBlend;
            e.ColorBlendFunction= ColorBlendFunction;
            e.Offset = Offset;
            e.Duration= Duration;
            e.DurationRandomness= DurationRandomness;
            e.EmitterName= EmitterName;
            e.EmitterVelocitySensitivity= EmitterVelocitySensitivity; 
           e.Enabled= Enabled;
      
            e.EndVelocity = EndVelocity;
          
            // The XNA Color constructor takes R, G, B, A, with alpha last, while FromArgb above
            // takes alpha first. Mixing up the orders would shift every channel.
            e.MaxColor= new Microsoft.Xna.Framework.Color(MaxColor.R, MaxColor.G, MaxColor.B, MaxColor.A);
            e.MinColor= new Microsoft.Xna.Framework.Color(MinColor.R, MinColor.G, MinColor.B, MinColor.A );
            e.FadeIn= FadeIn ;
            e.FadeOut= FadeOut;
            e.FadeMultiplierIn = FadeMultiplierIn;
            e.FadeMultiplierOut = FadeMultiplierOut;
            e.MaxEndSize= MaxEndSize;
            e.MaxHorizontalVelocity= MaxHorizontalVelocity;
            e.MaxRotateSpeed= MaxRotateSpeed;
            e.MaxStartSize= MaxStartSize;
            e.MaxVerticalVelocity= MaxVerticalVelocity;
            e.MinEndSize= MinEndSize;
            e.MinHorizontalVelocity= MinHorizontalVelocity;
            e.MinRotateSpeed= MinRotateSpeed;
            e.MinStartSize= MinStartSize;
            e.MinVerticalVelocity= MinVerticalVelocity;
            e.ParticlesPerSecond= ParticlesPerSecond;
            e.RotationVariation= RotationVariation;
            e.TextureName= TextureName;
            e.Gravity = Gravity;
            e.UseBlackHole = UseBlackHole;
            e.BlackHole_Position = BlackHole_Position;
            e.BlackHole_Strength = BlackHole_Strength;
            e.RadialGravity = RadialGravity;
        }
    }


    /// <summary>
    /// Base for the shape-specific settings. The emitter type is set once in the constructor and is
    /// read-only afterwards, so each subclass picks its type by what it passes to base. The
    /// parameterless form defaults to Point.
    /// </summary>
    public class Win_EmitterTypeSettings
    {
        private EmitterType _emitterType;

        public EmitterType EmitterType { get { return _emitterType; } }

        public Win_EmitterTypeSettings() { _emitterType = EmitterType.Point; }
        public Win_EmitterTypeSettings(EmitterType et) { _emitterType = et; }
    }

    public class Win_PointEmitterTypeSettings : Win_EmitterTypeSettings
    {
        public bool EllipticalVelocity { get; set; }

        /// <summary>
        /// EllipticalVelocity starts true. This class has no copy methods to or from the engine.
        /// </summary>
        public Win_PointEmitterTypeSettings():base(EmitterType.Point) { EllipticalVelocity = true; }
    }

    public class Win_CircleEmitterTypeSettings : Win_EmitterTypeSettings
    {
        public float Radius { get; set; }
        public bool RadiateOutward { get; set; }
        public float StartAngle { get; set; }
        public float EndAngle { get; set; }

        public Win_CircleEmitterTypeSettings() : base(EmitterType.Circle)
        {
            Radius = 0;
            RadiateOutward = true;
            StartAngle = 0;
            EndAngle = 0;
        }
        public Win_CircleEmitterTypeSettings(float radius, bool radiateOutward) : base(EmitterType.Circle)
        {
            Radius = radius;
            RadiateOutward = radiateOutward;
            StartAngle = 0;
            EndAngle = 0;
        }

        /// <summary>
        /// Copies from the engine and converts StartAngle and EndAngle from radians to degrees, so
        /// π/2 becomes 90.
        /// </summary>
        public void SetEmitterTypeSettings(CircleEmitterTypeSettings ets)
        {
            Radius = ets.Radius;
            RadiateOutward = ets.RadiateOutward;
            StartAngle = ets.StartAngle * 180 / (float)Math.PI;
            EndAngle = ets.EndAngle * 180 / (float)Math.PI;
        }

        /// <summary>
        /// Converts degrees back to radians, so 90 becomes about 1.5708.
        /// </summary>
        public void GetEmitterTypeSettings(CircleEmitterTypeSettings ets)
        {
            ets.Radius = Radius;
            ets.RadiateOutward = RadiateOutward;
            ets.StartAngle = StartAngle * (float)Math.PI / 180;
            ets.EndAngle = EndAngle * (float)Math.PI / 180;
        }
    }

    public class Win_RectangleEmitterTypeSettings : Win_EmitterTypeSettings
    {
        public RectangleF Rectangle { get; set; }
        /// <summary>
        /// Width and Height read the current Rectangle, change one dimension and assign the whole
        /// value back. The change therefore goes through the Rectangle setter and the other fields
        /// are kept.
        /// </summary>
        public float Width
        {
            get { return Rectangle.Width; }
            set
            {
                RectangleF temp;
                temp = Rectangle;
                temp.Width = value;
                Rectangle = temp;
            }
        }
        public float Height
        {
            get { return Rectangle.Height; }
            set
            {
                RectangleF temp;
                temp = Rectangle;
                temp.Height = value;
                Rectangle = temp;
            }
        }
        /// <summary>
        /// Rotation is held in degrees here, and the copy methods convert it to and from the
        /// engine's radians.
        /// </summary>
        private float _rotation;
        public float Rotation { get { return _rotation; } set { _rotation = value; } }
        public bool RotateVelocity { get; set; }

        private bool _createOnEdge;
        public bool CreateOnEdge
        {
            get { return _createOnEdge; }
            // Turning CreateOnEdge off also clears RadiateOutward. This keeps the rule that
            // RadiateOutward is true only while CreateOnEdge is true.
            set { _createOnEdge = value; if (!value) { _radiateOutward = false; } }
        }

        private bool _radiateOutward;
        public bool RadiateOutward { get { return _radiateOutward; } 
            set
            {
                // Setting RadiateOutward while CreateOnEdge is false stores false regardless of
                // the value given, so CreateOnEdge must be set first.
                if (!_createOnEdge)
                {
                    _radiateOutward = false;
                }
                else
                    _radiateOutward = value;
            } 
        }
        /// <summary>
        /// Both constructors set CreateOnEdge to false, which leaves RadiateOutward false as well.
        /// </summary>
        public Win_RectangleEmitterTypeSettings() : base(EmitterType.Rectangle)
        {
            Rectangle = new RectangleF(Vector2.Zero, 0, Vector2.Zero);
            Rotation = 0;
            RotateVelocity = true;
            CreateOnEdge = false;
        }
        /// <summary>
        /// Rotation is stored exactly as the caller passes it, with no unit conversion.
        /// </summary>
        public Win_RectangleEmitterTypeSettings(RectangleF rec, float rot, bool rv) : base(EmitterType.Rectangle)
        {
            Rectangle = rec;
            Rotation = rot;
            RotateVelocity = rv;
            CreateOnEdge = false;
        }


        /// <summary>
        /// CreateOnEdge must be copied before RadiateOutward. In the reverse order, a true
        /// RadiateOutward would be dropped whenever CreateOnEdge was still false from before.
        /// Rotation goes from radians to degrees, so π becomes 180.
        /// </summary>
        public void SetEmitterTypeSettings(RectangleEmitterTypeSettings ets)
        {
            Rectangle = ets.Rectangle;
            CreateOnEdge = ets.CreateOnEdge;
            Rotation = ets.Rotation * 180 / (float)Math.PI;
            RotateVelocity = ets.RotateVelocity;
            RadiateOutward = ets.RadiateOutward;
        }
        /// <summary>
        /// Writes the shape values back and converts Rotation to radians, so 180 becomes about
        /// 3.1416.
        /// </summary>
        public void GetEmitterTypeSettings(RectangleEmitterTypeSettings ets)
        {
            ets.Rectangle = Rectangle;
            ets.CreateOnEdge = CreateOnEdge;
            ets.Rotation = Rotation * (float)Math.PI / 180 ;
            ets.RadiateOutward = RadiateOutward;
            ets.RotateVelocity = RotateVelocity;
        }
    }

    public class Win_LineEmitterTypeSettings : Win_EmitterTypeSettings
    {
        /// <summary>
        /// Only half the line length is stored. LineLength doubles it on read and halves it on
        /// write, so a length of 10 stores 5. HalfLength exposes that stored value read-only.
        /// </summary>
        private float _halfLength;
        public float LineLength { get { return _halfLength * 2; } set { _halfLength = value * 0.5f; } }
        public float HalfLength { get { return _halfLength; } }
        private float _rotation;
        public float Rotation { get { return _rotation; } set { _rotation = value; } }
        public bool PerpendicularVelocity { get; set; }

        public Win_LineEmitterTypeSettings() : base(EmitterType.Line)
        {
            LineLength = 0;
            Rotation = 0;
            PerpendicularVelocity = true;
        }

        public Win_LineEmitterTypeSettings(float lineLength, float rotation, bool pv) : base(EmitterType.Line)
        {
            LineLength = lineLength;
            Rotation = rotation;
            PerpendicularVelocity = pv;
        }

       
        /// <summary>
        /// LineLength passes through the halving setter, and Rotation converts from radians to
        /// degrees.
        /// </summary>
        public void SetEmitterTypeSettings(LineEmitterTypeSettings ets)
        {
            LineLength = ets.LineLength;
            PerpendicularVelocity = ets.PerpendicularVelocity;
            Rotation = ets.Rotation * 180 / (float)Math.PI;
        }

        /// <summary>
        /// Writes the full LineLength rather than the stored half, and converts Rotation to
        /// radians, so 45 becomes about 0.7854.
        /// </summary>
        public void GetEmitterTypeSettings(LineEmitterTypeSettings ets)
        {
            ets.LineLength = LineLength;
            ets.PerpendicularVelocity = PerpendicularVelocity;
            ets.Rotation = Rotation * (float)Math.PI / 180;
        }

    }

}
