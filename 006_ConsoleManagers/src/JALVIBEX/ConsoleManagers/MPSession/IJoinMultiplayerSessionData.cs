/*
 * Join request data for JoinExistingMultiplayerSession, recording whether it came from an invite.
 */
namespace JALVIBEX.ConsoleManagers.MPSession
{
    public interface IJoinMultiplayerSessionData
    {
        bool IsFromAGameInvite { get; }
    }
}
