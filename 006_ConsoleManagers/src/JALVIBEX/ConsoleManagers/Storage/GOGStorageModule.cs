using JALVIBEX.ConsoleManagers.User;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.Storage {
	using Galaxy = global::Galaxy;
	/// <summary>
	/// Signed in to Galaxy, files go to Galaxy cloud storage as "&lt;GalaxyID&gt;/&lt;saveID&gt;".
	/// Signed out, they go to a local file at &lt;persistent path&gt;/Save/&lt;saveID&gt;.
	/// </summary>
	public class GOGStorageModule : IStorageModule {

		/// <summary>
		/// Local Storage invalid user patch.
		/// </summary>
		public string GetFallbackSavePath(string a_SaveID) {
			// No user ID in this path, so everyone who is signed out shares the same files. The
			// folder is "/Save/", not the editor module's "/Saves/".
			return JALVIBEXApplication.ConsoleSafePersistentDataPath + "/Save/" + a_SaveID;
		}

		/// <summary>
		/// Get the full save path for the given user, null means default save.
		/// </summary>
		public string GetFullFileSavePath(IConsoleUser a_User) {
			// e.g. user ID "123" gives "123/game".
			return a_User.UserUniqueID + "/" + "game";
		}

		/// <summary>
		/// Get the full save path for the given user and save ID..
		/// </summary>
		public string GetFullFileSavePath(IConsoleUser a_User, string a_SaveID) {
			// Load and Save turn null into "PlayerPrefs" before calling this, so from them only an
			// empty string reaches "game".
			if (string.IsNullOrEmpty(a_SaveID)) {
				return GetFullFileSavePath(a_User);
			}
			return a_User.UserUniqueID + "/" + a_SaveID;
		}

		/// <summary>
		/// Initialise the module with the owning monoBehaviour.
		/// </summary>
		public void Initialise(MonoBehaviour a_StorageManager) {
			// The 'as' cast gives null rather than throwing when the owner is not a
			// StorageManager.
			m_StorageManager = a_StorageManager as StorageManager;
		}

		/// <summary>
		/// Called when the module is shut down.
		/// </summary>
		public void Shutdown() {
		}

		public void LoadFile(string a_SaveID, Action<bool, byte[]> a_Callback) {
			// Acts for the cached User: the last user given to a load or save, or the primary
			// user.
			LoadStorageForUser(User, a_Callback, a_SaveID);
		}

		/// <summary>
		/// Reference to our storage manager.
		/// </summary>
		protected StorageManager m_StorageManager;

		/// <summary>
		/// Our connsole user
		/// </summary>
		IConsoleUser m_User;
		/// <summary>
		/// Get the Primary user from the Console User Manager.
		/// </summary>
		public IConsoleUser User {
			get {
				if (m_User == null) {
					// Fetched once; after that it is replaced only by a load or save that passes a
					// user.
					m_User = ConsoleUserManager.Instance.PrimaryUser;
				}
				return m_User;
			}
			set {
				m_User = value;
			}
		}

		/// <summary>
		/// Get the User as a GOG User if applicable.
		/// </summary>
		public GOGUser GalaxyUser {
			get {
				return User as GOGUser;
			}
		}

		/// <summary>
		/// Load the storage for the given user.
		/// </summary>
		public void LoadStorageForUser(IConsoleUser a_ConsoleUser, Action<bool, byte[]> a_Callback, string a_SaveID = null) {
			if (a_SaveID == null) {
				a_SaveID = "PlayerPrefs";
			}
			// Remembered so that later LoadFile, DeleteFile and GetStoredFileNames calls act on
			// this user's files.
			User = a_ConsoleUser;
			if (!GOGConsoleUserModule.IsGOGSignedIn) {
				string pathFile = GetFallbackSavePath(a_SaveID);
				byte[] data = null;
				if (LocalStorage.HasFileAtPath(pathFile, false)) {
					data = LocalStorage.ReadBytes(pathFile, false);
				}
				// Signed out, a missing local file still reports success, with null data.
				a_Callback(true, data);
				return;
			}
			string filename = GetFullFileSavePath(User, a_SaveID);
			try {
				if (Galaxy.Api.GalaxyInstance.Storage().FileExists(filename)) {
					// The buffer is sized from the reported size; a zero-length file gives an
					// empty array, not null.
					uint size = Galaxy.Api.GalaxyInstance.Storage().GetFileSize(filename);
					byte[] data = new byte[size];
					Galaxy.Api.GalaxyInstance.Storage().FileRead(filename, data, size);
					a_Callback(true, data);
				} else {
					Debug.Log("[GOGStorageModule] Could not find save file for user " + a_ConsoleUser.UserDisplayName + ".");
					// A missing cloud file counts as success with null data; only Galaxy errors
					// report failure.
					a_Callback(true, null);
				}
			} catch (Galaxy.Api.GalaxyInstance.Error ex) {
				Debug.Log(string.Format("[GOGStorageModule] Error finding save file for user {0}: {1}.", a_ConsoleUser.UserDisplayName, ex));
				a_Callback(false, null);
			}
		}

		/// <summary>
		/// Save the Bytes to Storage for the given user.
		/// </summary>
		public void SaveStorageForUser(IConsoleUser a_ConsoleUser, byte[] a_DataToSave, Action<bool> a_Callback, string a_SaveID = null) { 
			if (a_SaveID == null) {
				a_SaveID = "PlayerPrefs";
			}
			User = a_ConsoleUser;
			if (!GOGConsoleUserModule.IsGOGSignedIn) {
				LocalStorage.SaveBytes(GetFallbackSavePath(a_SaveID), a_DataToSave, false);
				if (a_Callback != null) {
					a_Callback(true);
				}
				return;
			}
			string filename = GetFullFileSavePath(User, a_SaveID);
			try {
				// Only Galaxy errors are caught here; any other exception reaches the caller.
				Galaxy.Api.GalaxyInstance.Storage().FileWrite(filename, a_DataToSave, (uint)a_DataToSave.Length);

				if (a_Callback != null) {
					a_Callback(true);
				}
			} catch (Galaxy.Api.GalaxyInstance.Error ex) {
				Debug.Log(string.Format("[GOGStorageModule] Error saving file for user {0}: {1}.", a_ConsoleUser.UserDisplayName, ex));
				if (a_Callback != null) {
					a_Callback(false);
				}
			}
		}

		/// <summary>
		/// Delete File by SaveID.
		/// </summary>
		public void DeleteFile(string a_SaveID, Action<bool> a_Callback) {
			// Deleting a file that does not exist counts as success on both backends.
			if (!GOGConsoleUserModule.IsGOGSignedIn) {
				string pathFile = GetFallbackSavePath(a_SaveID);
				if (LocalStorage.HasFileAtPath(pathFile, false)) {
					LocalStorage.DeleteFileAtPath(pathFile, false);
				}
				if (a_Callback != null) {
					a_Callback(true);
				}
				return;
			}
			string filename = GetFullFileSavePath(User, a_SaveID);
			try {
				if (Galaxy.Api.GalaxyInstance.Storage().FileExists(filename)) {
					Galaxy.Api.GalaxyInstance.Storage().FileDelete(filename);
				}
				if (a_Callback != null) {
					a_Callback(true);
				}
			} catch (Galaxy.Api.GalaxyInstance.Error ex) {
				Debug.Log(string.Format("[GOGStorageModule] Error deleting file '{0}': {1}.", a_SaveID, ex));
				if (a_Callback != null) {
					a_Callback(false);
				}
			}
		}

		/// <summary>
		/// Get the stored file names based on the user.
		/// </summary>
		public void GetStoredFileNames(Action<bool, string[]> a_Callback) {
			if (!GOGConsoleUserModule.IsGOGSignedIn) {
				// An empty save ID gives the fallback folder itself. Entries are reduced to bare
				// file names to match the cloud branch.
				string[] pathedNames = LocalStorage.GetAllFilesAtPath(GetFallbackSavePath(""), false);
				for (int i = 0; i < pathedNames.Length; i++) {
					pathedNames[i] = Path.GetFileName(pathedNames[i]);
				}
				if (a_Callback != null) {
					a_Callback(true, pathedNames);
				}
				return;
			}
			try {
				// e.g. user "123" lists "123/PlayerPrefs" as "PlayerPrefs"; files that do not
				// contain the prefix are skipped.
				string prefix = User.UserUniqueID + "/";
				uint fileCount = Galaxy.Api.GalaxyInstance.Storage().GetFileCount();
				// The capacity covers every cloud file, but only this user's files are added.
				List<string> files = new List<string>((int)fileCount);
				for (uint index = 0; index < fileCount; ++index) {
					string filename = Galaxy.Api.GalaxyInstance.Storage().GetFileNameByIndex(index);
					if (filename.Contains(prefix)) {
						files.Add(filename.Replace(prefix, ""));
					}
				}
				a_Callback(true, files.ToArray());
			} catch (Galaxy.Api.GalaxyInstance.Error ex) {
				Debug.Log(string.Format("[GOGStorageModule] Error finding stored files: {0}.", ex));
				a_Callback(false, null);
			}
		}

		/// <summary>
		/// Delegate which should fire with the available space in the default save location.
		/// </summary>
		public void GetRemainingSpace(Action<bool, long> a_Callback) {
			// Fixed figure of 2,000,000,000 bytes, not queried from Galaxy; the manager rejects
			// any save larger than this.
			a_Callback(true, 2000000000);
		}

		/// <summary>
		/// Get the total storage space for the given user.
		/// </summary>
		public void GetTotalSpace(Action<bool, long> a_Callback) {
			a_Callback(true, 2000000000);
		}

		/// <summary>
		/// Cleans up the storage for the given user.
		/// </summary>
		public void CleanupStorage() {
		}
	}
}
