/*
 * Satisfies the storage interface without storing anything. Every call invokes its callback at
 * once, before returning, and reports success. Loads and file listings return null data, saves and
 * deletes drop their input, and both space queries report long.MaxValue. LoadFile, DeleteFile and
 * GetStoredFileNames log an error but still report success, so a caller only sees success with no
 * data.
 */
using JALVIBEX.ConsoleManagers.User;
using System;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.Storage {
	public class AppleStorageModule : IStorageModule {

		/// <summary>
		/// Initialise the module with the owning monoBehaviour.
		/// </summary>
		public void Initialise(MonoBehaviour a_ModularManagerMB) {
		}

		/// <summary>
		/// Called when the module is shut down.
		/// </summary>
		public void Shutdown() {
		}

		public void LoadStorageForUser(IConsoleUser a_ConsoleUser, Action<bool, byte[]> a_Callback, string a_SaveID = null) {
			// StorageManager.LoadPlayerPrefs passes these null bytes on to
			// ConsolePlayerPrefs.DeserializePlayerPrefs, because the success flag is true.
			a_Callback(true, null);
		}

		public void SaveStorageForUser(IConsoleUser a_ConsoleUser, byte[] a_DataToSave, Action<bool> a_Callback, string a_SaveID = null) {
			a_Callback(true);
		}

		public void CleanupStorage() {
		}

		public void LoadFile(string a_SaveID, Action<bool, byte[]> a_Callback) {
			Debug.LogError("[AppleStorageModule] Load File Not Supported!");
			a_Callback(true, null);
		}

		public void DeleteFile(string a_SaveID, Action<bool> a_Callback) {
			Debug.LogError("[AppleStorageModule] Delete File Not Supported!");
			a_Callback(true);
		}

		public void GetStoredFileNames(Action<bool, string[]> a_Callback) {
			Debug.LogError("[AppleStorageModule] Get Stored Filed Names Not Supported!");
			a_Callback(true, null);
		}

		public void GetRemainingSpace(Action<bool, long> a_Callback) {
			Debug.LogError("YOYOYOY");
			// long.MaxValue means StorageManager.SaveFile's check that the data length exceeds the
			// remaining space can never be true for this module.
			a_Callback(true, long.MaxValue);
		}

		public void GetTotalSpace(Action<bool, long> a_Callback) {
			a_Callback(true, long.MaxValue);
		}
	}
}
