using System;

namespace JALVIBEX.ConsoleManagers.Storage
{
	//User data storage
	public interface IStorageModule : IModularModuleBase
	{
		void GetStoredFileNames(Action<bool, string[]> a_Callback); //Returns a list of filenames currently stored in this storage
		void GetRemainingSpace (Action<bool, long> a_Callback); //Returns the remaining free space, or 0 if no more space is available
		void GetTotalSpace     (Action<bool, long> a_Callback); //Returns the total size of the storage area

        /// <summary>
        /// These take a save ID and no user, so they address stored files directly.
        /// </summary>
        void LoadFile(string a_SaveID, Action<bool, byte[]> a_Callback);
        void DeleteFile(string a_SaveID, Action<bool> a_Callback);

        //User specific shortcut functions to use the default storage system
        void LoadStorageForUser(User.IConsoleUser a_ConsoleUser, Action<bool, byte[]> a_Callback, string a_SaveID = null); //Will use storage system to load game data for a user
		void SaveStorageForUser(User.IConsoleUser a_ConsoleUser, byte[] a_DataToSave, Action<bool> a_Callback, string a_SaveID = null); //Will use storage system to save game data for a user
		/// <summary>
		/// Takes no user or callback, unlike the per-user shortcuts above it.
		/// </summary>
		void CleanupStorage();
	}
}
