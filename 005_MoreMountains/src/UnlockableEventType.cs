/// <summary>
/// What an UnlockablesEvent does.
/// </summary>
public enum UnlockableEventType
{
    Simple, MarkAsSeen, Unlocked, Locked, Progress
}
