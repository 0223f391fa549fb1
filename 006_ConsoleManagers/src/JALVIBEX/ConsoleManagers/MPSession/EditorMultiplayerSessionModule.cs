using System.Collections.Generic;
using UnityEngine;
using JALVIBEX.ConsoleManagers.User;

namespace JALVIBEX.ConsoleManagers.MPSession
{
    /// <summary>
    /// Callbacks here run synchronously, before the calling method returns, and no state is kept
    /// between calls.
    /// </summary>
    public class EditorMultiplayerSessionModule : IMultiplayerSessionModule
    {
        public void Initialise(MonoBehaviour a_MultiplayerSessionManagerMB)
        {

        }

        public void Shutdown()
        {

        }

        // Create a new multiplayer session
        public void CreateNewMultiplayerSession(IConsoleUser a_ConsoleUser, MultiplayerSessionVisibility a_Visibility, string a_SessionID, int a_NumPlayers, List<KeyValuePair<string, string>> a_CustomProperties, System.Action<MultiplayerSessionErrorStatus, IMultiplayerSession> a_Callback)
        {
            // Creating always succeeds with a fresh EditorMultiplayerSession, whatever arguments
            // are passed.
            if (a_Callback != null)
            {
                a_Callback(MultiplayerSessionErrorStatus.SUCCESS, new EditorMultiplayerSession());
            }
        }

        // Join an existing multiplayer session
        public void JoinExistingMultiplayerSession(IConsoleUser a_ConsoleUser, IJoinMultiplayerSessionData a_JoinSessionData, System.Action<MultiplayerSessionErrorStatus, IMultiplayerSession> a_Callback)
        {
            // Joining always succeeds with a fresh EditorMultiplayerSession; the join data is not
            // read.
            if (a_Callback != null)
            {
                a_Callback(MultiplayerSessionErrorStatus.SUCCESS, new EditorMultiplayerSession());
            }
        }

        // Invite users to your multiplayer session
        public void InviteFriendsToSession(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, string a_InviteMessage)
        {

        }

        // Reserve a session slot for a friend and send the reservation ID to them in a message
        public void ReserveSlotForUser(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, string a_TargetUserUniqueID, System.Action<bool, string, string> a_SlotReservedCallback)
        {
            if (a_SlotReservedCallback != null)
            {
                // Reservation always fails, with a null second argument. The target ID is passed
                // back as the third argument.
                a_SlotReservedCallback(false, null, a_TargetUserUniqueID);
            }
        }

        // Reserve a session slot given to you by another friend
        public void ReceivedSlotReservationData(string a_ReservationID, string a_UserUniqueID)
        {

        }

        // Tell Sessions that the user has started a PVP round
        public void MultiplayerRoundStarted(IConsoleUser a_ConsoleUser, int a_GameplayMode)
        {

        }

        // Tell Sessions that the user has ended a PVP round
        public void MultiplayerRoundEnded(IConsoleUser a_ConsoleUser)
        {

        }

        public void BecomeHost(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession)
        {

        }

        public void LeaveSession(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, System.Action<bool> a_Callback)
        {
            if (a_Callback != null)
            {
                // Leaving always reports success, even for a null session.
                a_Callback(true);
            }
        }

        // Make session hidden from friends
        public void MakeSessionHiddenFromFriends(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession)
        {
            
        }
    }
}
