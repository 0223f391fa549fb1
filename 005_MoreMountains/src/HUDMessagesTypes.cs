/// <summary>
/// Lists the kinds of HUD message, with values counted from 0 in order.
/// </summary>
public enum HUDMessagesTypes
{
    SystemMesage,
    PlaceMessage,
    UnlockedUnlockable,
    TimeZoneMessage,
    ObjectiveMessage,
    AbilityNotification,
    BossName
}
