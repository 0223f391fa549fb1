namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Wave shapes LightColorAnimation uses.
    /// </summary>
    public enum enWaveFunctions
    {
        sin, triangle, square, sawtooth, inverted_saw, noise
    }
}
