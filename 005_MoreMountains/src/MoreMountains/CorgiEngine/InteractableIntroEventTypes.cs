namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Steps of the intro sequence.
    /// </summary>
    public enum InteractableIntroEventTypes
    {
        StartIntroGoSleep, StartIntroGoSleep2, IntroCutScene1
    }
}
