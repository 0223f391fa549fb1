/// <summary>
/// Whether an unlockable unlocks once or by progress.
/// </summary>
public enum UnlockableTypes
{
    OneTime, Multiple
}
