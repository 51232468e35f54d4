// Stand-in for XNA 4.0: effects, their parameters, techniques and passes, only the members this
// project calls. Nothing compiles or runs the effect: it keeps its source and the values it is given.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Every effect gets one technique holding one pass, whatever its code contains, and Dispose
    /// does nothing.
    /// </summary>
    public class Effect : IDisposable
    {
        readonly byte[] effectCode;

        public Effect(GraphicsDevice graphicsDevice, byte[] effectCode)
        {
            GraphicsDevice = graphicsDevice;
            this.effectCode = effectCode;
            Parameters = new EffectParameterCollection();
            Techniques = new List<EffectTechnique> { new EffectTechnique() };
            CurrentTechnique = Techniques[0];
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public EffectParameterCollection Parameters { get; private set; }
        public List<EffectTechnique> Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        public void Dispose() { }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device) : base(device, null) { }

        public bool VertexColorEnabled { get; set; }
        /// <summary>
        /// World, View and Projection start as the all-zero default Matrix here, not as Identity as
        /// in XNA's BasicEffect.
        /// </summary>
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
    }

    public class EffectTechnique
    {
        public EffectTechnique() { Passes = new List<EffectPass> { new EffectPass() }; }

        public List<EffectPass> Passes { get; private set; }
    }

    public class EffectPass
    {
        public void Apply() { }
    }

    public class EffectParameterCollection
    {
        readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        /// <summary>
        /// An unknown name adds and returns a new parameter in this stub, where XNA returns null.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                if (!parameters.TryGetValue(name, out parameter))
                    parameters.Add(name, parameter = new EffectParameter());
                return parameter;
            }
        }
    }

    public class EffectParameter
    {
        object value;

        public void SetValue(float value) { this.value = value; }
        public void SetValue(Vector2 value) { this.value = value; }
        public void SetValue(Vector3 value) { this.value = value; }
        public void SetValue(Vector4 value) { this.value = value; }
        public void SetValue(Matrix value) { this.value = value; }
        public void SetValue(Texture value) { this.value = value; }

        public float GetValueSingle() { return (float)value; }
        public Matrix GetValueMatrix() { return (Matrix)value; }
        public Texture2D GetValueTexture2D() { return (Texture2D)value; }
    }
}
