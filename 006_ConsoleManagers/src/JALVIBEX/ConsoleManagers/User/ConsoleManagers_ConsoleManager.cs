using System;
using System.Collections.Generic;
using JALVIBEX.ConsoleManagers.Storage;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.User
{
	/// <summary>
	/// Implemented per platform. Achievement and DLC calls take any such user, including the
	/// primary one.
	/// </summary>
	public interface IConsoleUser
	{
		string UserUniqueID { get; } //Returns an ID that is gauranteed to be constant for this user
		string UserDisplayName { get; } //Returns the membership name if console supports/syncs the concept, otherwise returns the active profile's name
		void GetUserIconAsync(ConsoleUserManager.UserIconSize a_Size, Action<bool, Texture2D> a_Callback); //Get the console's circle profile image of this user
		bool CanRenameUser { get; } //This is set on a per user instance basis. Some users cannot be renamed even when a module for this platform signals it can support renaming
		void DoRenameUser(string a_NewDisplayName); //Renames the user if possible, if not shows some placeholder/default message
	}

	public interface IConsoleUserModule : IModularModuleBase
	{
		bool CanChangePrimaryUser();
		void ShowAchievements();
		void DoChangePrimaryUser(); //Calls the console's choose user GUI and will call ModularManager.InitialiseAllModules() upon success
		/// <summary>
		/// The two overloads pick the user either by the joystick that asked or by a known
		/// UserUniqueID.
		/// </summary>
		void SignInPrimaryUser(Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID);
		void SignInPrimaryUser(Action<bool, IConsoleUser> a_Callback, string a_UserUniqueID);
		/// <summary>
		/// Secondary users can only be chosen by joystick, with no unique-ID overload.
		/// </summary>
		void SignInSecondaryUser(Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID);
		bool CanAutoSignIn(); // Returns true if we can auto sign-in or we are not concerned about automating it
		bool SignInBeforeNetwork(); //If true will run Initialise on the user console module before initialising the other console modules
        void StartOnlineGame(Action<string> a_Callback); //Tries to start a game online with current user. This prompts the OS sign in or msg about invalid users if needbe. Might go as far as showing the ESRB logo on some platforms
        BlockedPlayerIds GetBlockedPlayers(); //Returns those users that current user has blocked
		void RegisterOtherPlayer(string a_userKey, string a_userName);
		/// <summary>
		/// Covers every user the console knows, not only those signed in to this game.
		/// </summary>
		List<IConsoleUser> GetAllUsersKnownToConsole();
	}
}
