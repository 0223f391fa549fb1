/*
 * Defines the callback-based contract for platform multiplayer sessions. It also defines the enums
 * and the read-only session and member views that module callbacks return.
 */
using System;
using System.Collections.Generic;

namespace JALVIBEX.ConsoleManagers.MPSession
{
	public interface IMultiplayerSessionModule : IModularModuleBase
	{
		void CreateNewMultiplayerSession(User.IConsoleUser a_ConsoleUser, MultiplayerSessionVisibility a_Visibility, string a_SessionID, int a_NumPlayers, List<KeyValuePair< string, string > > a_CustomProperties, Action<MultiplayerSessionErrorStatus, IMultiplayerSession> a_Callback);
		void JoinExistingMultiplayerSession(User.IConsoleUser a_ConsoleUser, IJoinMultiplayerSessionData a_JoinSessionData, Action<MultiplayerSessionErrorStatus, IMultiplayerSession> a_Callback);
		void InviteFriendsToSession(User.IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, string a_InviteMessage);
		void ReserveSlotForUser(User.IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, string a_TargetUserUniqueID, Action<bool, string, string> a_SlotReservedCallback);
		void ReceivedSlotReservationData(string a_ReservationId, string a_TargetUserUniqueID);
		void MultiplayerRoundStarted(User.IConsoleUser a_ConsoleUser, int a_GameplayMode);
		void MultiplayerRoundEnded(User.IConsoleUser a_ConsoleUser);
		void BecomeHost(User.IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession);
		void LeaveSession(User.IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, Action<bool> a_Callback);
		void MakeSessionHiddenFromFriends(User.IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession);
	}

	/// <summary>
	/// Private is the first member, so it is this enum's default value.
	/// </summary>
	public enum MultiplayerSessionVisibility
	{
		Private,
		Friends
	}

	/// <summary>
	/// SUCCESS is the first member, so a default or zero-initialised status reads as success.
	/// </summary>
	public enum MultiplayerSessionErrorStatus
	{
		SUCCESS,
		SESSION_FULL,
		UNKNOWN_ERROR,
		NO_MODULE
	}

	/// <summary>
	/// The session members and custom properties are returned as lists; each member pairs a unique
	/// ID with a display name.
	/// </summary>
	public interface IMultiplayerSession
	{
		List<IMultiplayerSessionUser> MultiplayerSessionUsers { get; }
		string SessionID { get; }
		List<KeyValuePair< string, string >> GetCustomProperties();
	}

	public interface IMultiplayerSessionUser
	{
		string UserUniqueID { get; }
		string UserDisplayName { get; }
	}
}
