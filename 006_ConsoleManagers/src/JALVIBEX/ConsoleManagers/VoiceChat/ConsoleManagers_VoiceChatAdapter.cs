/*
 * Voice chat module contract: starting chat with a callback, ending it, an UpdateLoop hook,
 * syncing to a multiplayer session, and moving console users in and out of integer-numbered
 * channels.
 */
using System;
using System.Collections.Generic;
using JALVIBEX.ConsoleManagers.MPSession;
using JALVIBEX.ConsoleManagers.User;	// we need to know the console user type...

namespace JALVIBEX.ConsoleManagers.VoiceChat
{
	public interface IVoiceChatModule : IModularModuleBase
	{
		void StartVoiceChat(Action a_OnVoiceChatStarted);
		void EndVoiceChat();
		void UpdateLoop();
		List<IVoiceChatUser> GetVoiceChatUsers();
		void MultiplayerSessionUpdated(IMultiplayerSession a_MultiplayerSession);
		void AddUserToChatChannel(IConsoleUser a_ConsoleUser, int a_ChatChannel, Action a_OnUserAddedCallback);
		void RemoveUserFromChatChannel(IConsoleUser a_ConsoleUser, int a_ChatChannel, Action a_OnUserRemovedCallback);
		void RemoveUserFromAllChatChannels(IConsoleUser a_ConsoleUser, Action<List<int>> a_OnUserRemovedCallback);
	}

	public interface IVoiceChatUser
	{
		string UserUniqueID { get; }
		bool IsPlayerTalking { get; }
		bool IsPlayerMuted { get; }
		bool IsChatAllowed { get; }
		void ToggleMutePlayer();
		/// <summary>
		/// Write-only: callers can set push-to-talk state but cannot read it back through this
		/// interface.
		/// </summary>
		bool HasPlayerPushedToTalk { set; }
	}
}
