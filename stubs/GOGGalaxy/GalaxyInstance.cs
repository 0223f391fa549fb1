// Stand-in for the GOG Galaxy SDK (Galaxy.Api): the SDK starts, but the Galaxy service is not running, so sign-in fails and nothing that needs a signed-in user is available.
using System;
using System.Collections.Generic;

namespace Galaxy.Api
{
	public class InitParams
	{
		/// <summary>
		/// This stub ignores the client ID and secret, whereas the real SDK passes them to Galaxy
		/// to authenticate the game.
		/// </summary>
		public InitParams(string clientID, string clientSecret)
		{
		}
	}

	/// <summary>
	/// Entry point of the SDK. Listener calls are queued and delivered in ProcessData, which the game
	/// calls every frame.
	/// </summary>
	public static class GalaxyInstance
	{
		public class Error : Exception
		{
			public Error(string message) : base(message)
			{
			}
		}

		private static bool s_Initialized;
		private static readonly Queue<Action> s_PendingCalls = new Queue<Action>();
		private static readonly IUser s_User = new IUser();
		private static readonly IFriends s_Friends = new IFriends();
		private static readonly IStats s_Stats = new IStats();
		private static readonly IStorage s_Storage = new IStorage();
		private static readonly IUtils s_Utils = new IUtils();

		public static void Init(InitParams initParams)
		{
			// Here Init only sets the flag that the interface getters check, so it never fails,
			// whereas the real Init starts the Galaxy peer and can throw.
			s_Initialized = true;
		}

		public static void Shutdown()
		{
			s_Initialized = false;
			s_PendingCalls.Clear();
		}

		/// <summary>
		/// Delivers the listener calls queued so far.
		/// </summary>
		public static void ProcessData()
		{
			int count = s_PendingCalls.Count;
			for (int i = 0; i < count; i++)
			{
				s_PendingCalls.Dequeue()();
			}
		}

		public static IUser User() { return Interface(s_User); }
		public static IFriends Friends() { return Interface(s_Friends); }
		public static IStats Stats() { return Interface(s_Stats); }
		public static IStorage Storage() { return Interface(s_Storage); }
		public static IUtils Utils() { return Interface(s_Utils); }

		private static T Interface<T>(T a_Interface)
		{
			if (!s_Initialized)
			{
				throw new Error("Galaxy Peer is not initialized.");
			}
			return a_Interface;
		}

		public static void Queue(Action a_Call)
		{
			s_PendingCalls.Enqueue(a_Call);
		}

		public static Error NotSignedIn()
		{
			return new Error("The user is not signed in to Galaxy.");
		}
	}

	public class GalaxyID
	{
	}

	public enum AvatarType
	{
		AVATAR_TYPE_NONE = 0,
		AVATAR_TYPE_SMALL = 1,
		AVATAR_TYPE_MEDIUM = 2,
		AVATAR_TYPE_LARGE = 4
	}

	public class IUser
	{
		/// <summary>
		/// The Galaxy service is not running: every registered auth listener is told so on the next
		/// ProcessData.
		/// </summary>
		public void SignInGalaxy()
		{
			GalaxyInstance.Queue(() =>
			{
				foreach (GlobalAuthListener listener in GlobalAuthListener.Registered())
				{
					listener.OnAuthFailure(IAuthListener.FailureReason.FAILURE_REASON_GALAXY_SERVICE_NOT_AVAILABLE);
				}
			});
		}

		/// <summary>
		/// The real SDK returns the signed-in user's ID here, while this stub always throws because
		/// sign-in never succeeds.
		/// </summary>
		public GalaxyID GetGalaxyID() { throw GalaxyInstance.NotSignedIn(); }
	}

	public class IFriends
	{
		public string GetPersonaName() { throw GalaxyInstance.NotSignedIn(); }
		public string GetFriendPersonaName(GalaxyID userID) { throw GalaxyInstance.NotSignedIn(); }
		public bool IsFriendAvatarImageRGBAAvailable(GalaxyID userID, AvatarType avatarType) { throw GalaxyInstance.NotSignedIn(); }
		public uint GetFriendAvatarImageID(GalaxyID userID, AvatarType avatarType) { throw GalaxyInstance.NotSignedIn(); }
	}

	public class IStats
	{
		public void RequestUserStatsAndAchievements() { throw GalaxyInstance.NotSignedIn(); }
		public void SetAchievement(string name) { throw GalaxyInstance.NotSignedIn(); }
		public void StoreStatsAndAchievements() { throw GalaxyInstance.NotSignedIn(); }
	}

	public class IStorage
	{
		public bool FileExists(string fileName) { throw GalaxyInstance.NotSignedIn(); }
		public uint GetFileSize(string fileName) { throw GalaxyInstance.NotSignedIn(); }
		public uint FileRead(string fileName, byte[] data, uint dataSize) { throw GalaxyInstance.NotSignedIn(); }
		public void FileWrite(string fileName, byte[] data, uint dataSize) { throw GalaxyInstance.NotSignedIn(); }
		public void FileDelete(string fileName) { throw GalaxyInstance.NotSignedIn(); }
		public uint GetFileCount() { throw GalaxyInstance.NotSignedIn(); }
		public string GetFileNameByIndex(uint index) { throw GalaxyInstance.NotSignedIn(); }
	}

	public class IUtils
	{
		public void GetImageSize(uint imageID, ref int width, ref int height) { throw GalaxyInstance.NotSignedIn(); }
		public void GetImageRGBA(uint imageID, byte[] buffer, uint bufferLength) { throw GalaxyInstance.NotSignedIn(); }
	}
}
