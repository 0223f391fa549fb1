namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Colour channels LightColorAnimation animates.
    /// </summary>
    public enum enColorchannels
    {
        all, red, green, blue
    }
}
