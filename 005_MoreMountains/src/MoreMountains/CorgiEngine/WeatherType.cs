namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Weather of an area.
    /// </summary>
    public enum WeatherType
    {
        None, SnowEasy, SnowMedium, SnowHard
    }
}
