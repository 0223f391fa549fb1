namespace JALVIBEX.ConsoleManagers
{
    /// <summary>
    /// The platform families a manager picks its module for (see ModularManagerBase.RunningPlatform).
    /// </summary>
    public enum SupportedModulePlatforms
    {
        Editor,
        PC,
        GOG
    }
}
