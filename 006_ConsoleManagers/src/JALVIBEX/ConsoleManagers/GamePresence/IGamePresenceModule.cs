/*
 * Module contract for sending a user's presence option to the platform.
 */
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.GamePresence
{
	public interface IGamePresenceModule : IModularModuleBase
	{
        void UpdatePresence(User.IConsoleUser a_User, GamePresenceManager.PresenceOption a_PresenceOption);
	}
}
