using Zenvania.Solar.ParticleEngine.Emitters;

namespace Zenvania.Solar.ParticleEngine.Collections
{
    /// <summary>
    /// What one Emitter element of an effect file says: enough to make that emitter.
    /// </summary>
    public class EmitterInfo
    {
        public EmitterSettings Settings;
        public EmitterTypeSettings EmitterTypeSettings;
    }
}
