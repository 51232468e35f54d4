using System.Collections.Generic;

namespace Zenvania.Solar.ParticleEngine.Collections
{
    /// <summary>
    /// Determines what emitters to create upon a given named emitter call.
    /// </summary>
    public class EmitterCollectionInfo : List<EmitterInfo>
    {
    }
}
