using System;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.UserProfileDisplay
{
	//This just defines an (optional depending on platform) modular action that will show the console's user profile for given Ids
	public interface IUserProfileDisplayModule : IModularModuleBase
	{
		/// <summary>
		/// Targets any user ID through a requesting user, unlike IConsoleUser.GetUserIconAsync,
		/// which covers only that user.
		/// </summary>
		bool ShowUserProfile(User.IConsoleUser a_RequestingUser, string a_TargetUserID); //Returns false if not supported on the given platform

		bool GetUserIconAsync(User.IConsoleUser a_RequestingUser,
							  string a_TargetUserID,
							  User.ConsoleUserManager.UserIconSize a_IconSize,
							  Action<bool, Texture2D> a_Callback); //Returns false if not supported on the given platform
	}
}
