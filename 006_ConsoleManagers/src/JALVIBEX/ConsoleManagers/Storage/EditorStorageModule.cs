/*
 * Keeps save data as files in the "/Saves/Synced/" folder under
 * JALVIBEXApplication.ConsoleSafePersistentDataPath, one file per save ID with a ".bffs"
 * extension. The user argument is ignored, and a null save ID becomes "PlayerPrefs". Every
 * callback runs before the method returns. A missing or empty file is reported as success with
 * null bytes, so callers must read null as "nothing saved".
 */
using JALVIBEX.ConsoleManagers.User;
using System;
using System.IO;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.Storage {
	public class EditorStorageModule : IStorageModule {

		private const string m_saveFolder = "/Saves/";
		private const string m_saveFolderSynced = "/Saves/Synced/";

		/// <summary>
		/// Initialise the module with the owning monoBehaviour.
		/// </summary>
		public void Initialise(MonoBehaviour a_ModularManagerMB) {
		}

		public void LoadFile(string a_SaveID, Action<bool, byte[]> a_Callback) {
			byte[] bytes = null;
			// For save ID "PlayerPrefs" this checks ConsoleSafePersistentDataPath +
			// "/Saves/Synced/PlayerPrefs.bffs", the same path SaveStorageForUser writes.
			if (File.Exists(JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderSynced + a_SaveID + ".bffs")) {
				bytes = File.ReadAllBytes(JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderSynced + a_SaveID + ".bffs");
				if (bytes == null) {
					Debug.LogError("[Editor Storage Module] File is null");
					a_Callback(true, null);
					return;
				}
				if (bytes.Length == 0) {
					Debug.LogError("[Editor Storage Module] File is empty");
					a_Callback(true, null);
					return;
				}

				a_Callback(true, bytes);
			} else {
				Debug.LogError("[Editor Storage Module] File doesn't exist");
				a_Callback(true, null);
			}
		}

		/// <summary>
		/// Called when the module is shut down.
		/// </summary>
		public void Shutdown() {
		}

		public void LoadStorageForUser(IConsoleUser a_ConsoleUser, Action<bool, byte[]> a_Callback, string a_SaveID = "PlayerPrefs") {
			// The default value only applies when the argument is left out; a caller such as
			// StorageManager that passes an explicit null still needs this replacement.
			if (a_SaveID == null) {
				a_SaveID = "PlayerPrefs";
			} 
			LoadFile(a_SaveID, a_Callback);
		}

		public void SaveStorageForUser(IConsoleUser a_ConsoleUser, byte[] a_DataToSave, Action<bool> a_Callback, string a_SaveID = "PlayerPrefs") {
			if (a_SaveID == null) {
				a_SaveID = "PlayerPrefs";
			}

			// The folder is created before the null-data check, so even a rejected save leaves the
			// directory in place.
			if (!Directory.Exists(JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderSynced)) {
				Directory.CreateDirectory(JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderSynced);
			}
			if (a_DataToSave == null) {
				Debug.LogError("[Editor Storage] save data is null");
				a_Callback(false);
				return;
			}

			// WriteAllBytes replaces any existing file with the same save ID. IO exceptions are
			// not caught here and reach the caller.
			File.WriteAllBytes(JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderSynced + a_SaveID + ".bffs", a_DataToSave);

			Debug.LogError("[jalvibexSaveParser] File Saved: " + a_SaveID + ".bffs" + "\n" + JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderSynced + a_SaveID + ".bffs");
			a_Callback(true);
		}

		public void CleanupStorage() {
		}

		public void DeleteFile(string a_SaveID, Action<bool> a_Callback) {
			// Reports failure and leaves every file on disk as it is.
			a_Callback(false);
		}

		public void GetStoredFileNames(Action<bool, string[]> a_Callback) {
			Debug.LogError("Get Stored File");
			string[] filenames = null;
			if (Directory.Exists(JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderSynced)) {
				// Directory.GetFiles returns full paths, not bare file names.
				filenames = Directory.GetFiles(JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderSynced);
			} else {
				Debug.LogError(JALVIBEXApplication.ConsoleSafePersistentDataPath + "/Saves/Synced/" + " [DOES NOT EXIST]");
				// When the folder is missing it is created, and the call reports failure with null
				// names.
				Directory.CreateDirectory(JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderSynced);
			}
			if (filenames == null) {
				a_Callback(false, null);
				return;
			}

			a_Callback(true, filenames);
		}

		public void GetRemainingSpace(Action<bool, long> a_Callback) {
			// This fixed figure is returned whatever the real disk holds, so
			// StorageManager.SaveFile only rejects data longer than 8,192,000,000 bytes.
			a_Callback(true, 8192000000);
		}

		public void GetTotalSpace(Action<bool, long> a_Callback) {
			a_Callback(true, 8192000000);
		}
	}
}
