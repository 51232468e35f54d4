namespace Zenvania.Solar.ParticleEngine.Emitters
{
    /// <summary>
    /// The shape an emitter emits from. Effect files store these by name.
    /// </summary>
    public enum EmitterType
    {
        Point,
        Circle,
        Line,
        Rectangle
    }
}
