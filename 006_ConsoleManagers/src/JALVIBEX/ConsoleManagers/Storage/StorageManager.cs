/*
 * Sends save and load requests to the first registered storage module and adds checks around them.
 * Most entry points first look for the current platform in the config's
 * m_PlatformsToUseUnityPlayerPrefsOn list. If it is listed, they report success with no data and
 * never reach a module. Save IDs are checked with IsValidPath, and SaveFile asks the module for
 * remaining space before writing. On Awake the manager loads the player-prefs blob whenever a user
 * signs in. The per-user load and save paths also raise OnStorageLoadedForUser and
 * OnStorageSavedForUser.
 */
using JALVIBEX.ConsoleManagers.User;
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.Storage {
	/// <summary>
	/// Quasi-singleton class which is used to save and restore data to storage between sessions.
	/// Behaviour of this class is defined by which module is being used, uses IconsoleStorageModule interface.
	/// </summary>
	public class StorageManager : ModularManagerBase<StorageManager, IStorageModule> {

		/// <summary>
		/// Data from the last save using this storage module.
		/// </summary>
		public event Action<IConsoleUser, bool, byte[]> OnStorageLoadedForUser;
		/// <summary>
		/// Fires when Storage is saved.
		/// </summary>
		public event Action<IConsoleUser, bool, byte[]> OnStorageSavedForUser;

		/// <summary>
		/// Has the Storage been successfully loaded?
		/// </summary>
		public bool IsStorageLoaded {
			// Set to true when any per-user load completes, even one that reports failure. Only
			// UnloadStorage clears it.
			get;
			private set;
		}

		/// <summary>
		/// Reference to the current storage module. Always the first one in our module list;
		/// </summary>
		private IStorageModule m_PrimaryStorageModule;
		/// <summary>
		/// Takes the first module the first time it is read and keeps it, even if the list changes
		/// later. It stays null while the list is empty.
		/// </summary>
		private IStorageModule PrimaryStorageModule {
			get {
				if (m_PrimaryStorageModule == null && m_ModulesList.Count > 0) {
					m_PrimaryStorageModule = m_ModulesList[0];
				}
				return m_PrimaryStorageModule;
			}
		}

		/// <summary>
		/// Unity Awake.
		/// </summary>
		protected override void Awake() {
			base.Awake();

			RootConsoleManager.Instance.RegisterModularManagerForAutoInitialisation(this);

			//To allow loading based on Console User.
			ConsoleUserManager.Instance.OnConsoleUserSignedIn += (a) => {
				OnConsoleUserSignIn(a);
			};
			// A user who signed in before this subscription raised no event, so that user's prefs
			// are loaded directly.
			if (ConsoleUserManager.Instance.PrimaryUser != null) {
				OnConsoleUserSignIn(ConsoleUserManager.Instance.PrimaryUser);
			}
		}

		/// <summary>
		/// When the Console User Signs in: loads that user's prefs blob.
		/// </summary>
		private void OnConsoleUserSignIn(IConsoleUser a_User) {
			// Always loads for ConsoleUserManager's current primary user rather than for a_User.
			LoadPlayerPrefs();
		}

		/// <summary>
		/// Get the Module for the given platform.
		/// </summary>
		protected override IStorageModule GetModuleForPlatform(SupportedModulePlatforms a_Platform) {
			switch (a_Platform) {
			case SupportedModulePlatforms.Editor:
				return new EditorStorageModule();
			case SupportedModulePlatforms.GOG:
				return new GOGStorageModule();
			}
			// Only Editor and GOG get a module here; every other platform gets whatever the base
			// class returns.
			return base.GetModuleForPlatform(a_Platform);
		}

		/// <summary>
		/// Save Text File.
		/// </summary>
		public void SaveTextFile(string a_SaveID, string a_Data, Action<bool> a_Callback) {
			// A null string throws here, outside SaveFile's try block.
			byte[] bytes = Encoding.UTF8.GetBytes(a_Data);
			SaveFile(a_SaveID, bytes, a_Callback);
		}

		/// <summary>
		/// Save File to storage.
		/// </summary>
		public void SaveFile(string a_SaveID, byte[] a_Data, Action<bool> a_Callback) {
			Debug.LogError("[Storage Manager] Do Save Storage");
			try {
				if (RootConsoleManager.Instance.ConsoleManagerConfig.m_PlatformsToUseUnityPlayerPrefsOn.Contains(Application.platform)) {
					a_Callback(true);
					return;
				}
				// A null ID is passed through, and the module picks its own default ("PlayerPrefs"
				// in the Editor and GOG modules).
				if (a_SaveID != null) {
					if (!a_SaveID.IsValidPath()) {
						throw new Exception("Name [" + a_SaveID + "] is not a valid name.");
					}
				}
				if (PrimaryStorageModule != null) {
					// The size check runs before any write. With the Editor module's 8,192,000,000
					// bytes, a 1,000-byte save passes and goes to the module.
					RemainingStorageSpace((_success, _size) => {
						if (_success) {
							Debug.LogError("[Storage Manager] Remaining Storage success " + _size);
							if (a_Data.Length > _size) {
								Debug.LogError(string.Format("Not enough space on disk! {1}/{0} required", ((long)a_Data.Length).ToSize(StringExtensions.SizeUnits.MB), _size.ToSize(StringExtensions.SizeUnits.MB)));
								if (a_Callback != null) {
									a_Callback(false);
								}
								return;
							}
							Debug.LogError("[Storage Manager] Remaining Storage success, moving to save...");
							// Always saves for the primary user and hands the caller's callback
							// straight to the module, so OnStorageSavedForUser is not raised for
							// this path.
							PrimaryStorageModule.SaveStorageForUser(ConsoleUserManager.Instance.PrimaryUser, a_Data, a_Callback, a_SaveID);
						} else {
							Debug.LogError("Failed to get remaining storage space");
							if (a_Callback != null) {
								a_Callback(false);
							}
						}
					});
				} else {
					throw new Exception(string.Format("No Primary Storage Module Detected"));
				}
			} catch (Exception ex) {
				Debug.LogError("[Storage Manager] Exception in Save File : " + ex);
				if (a_Callback != null) {
					a_Callback(false);
				}
			}
		}

		public void LoadTextFile(string a_SaveID, Action<bool, string> a_Callback) {
			// Text is null when loading fails or no bytes came back. The success flag is passed on
			// unchanged, so success with null text means nothing was stored.
			LoadFile(a_SaveID, (a, b) => {
				string text = null;
				if (a) {
					if (b != null) {
						text = Encoding.UTF8.GetString(b);
					} else {
						Debug.LogError("Load Text File b is null");
					}
				} else {
					Debug.LogError("Load Text File Failed");
				}
				a_Callback(a, text);
			});
		}

		/// <summary>
		/// Load save data from storage.
		/// </summary>
		public void LoadFile(string a_SaveID, Action<bool, byte[]> a_Callback) {
			try {
				if (RootConsoleManager.Instance.ConsoleManagerConfig.m_PlatformsToUseUnityPlayerPrefsOn.Contains(Application.platform)) {
					a_Callback(true, null);
					return;
				}
				if (a_SaveID != null) {
					if (!a_SaveID.IsValidPath()) {
						throw new Exception("Name [" + a_SaveID + "] is not a valid name.");
					}
				}
				if (PrimaryStorageModule != null) {
					if (PrimaryStorageModule != null) {
						// Goes to the module's LoadFile, not LoadStorageForUser, so neither
						// IsStorageLoaded nor OnStorageLoadedForUser changes.
						PrimaryStorageModule.LoadFile(a_SaveID, a_Callback);
					} else {
						if (a_Callback != null) {
							a_Callback(false, null);
						}
					}
				} else {
					throw new Exception(string.Format("No Primary Storage Module Detected"));
				}
			} catch (Exception ex) {
				Debug.LogError("[Storage Manager] Exception in Load File : " + ex);
				if (a_Callback != null) {
					a_Callback(false, null);
				}
			}
		}

		/// <summary>
		/// Delete File from storage.
		/// </summary>
		public void DeleteFile(string a_SaveID, Action<bool> a_Callback) {
			if (a_SaveID != null) {
				if (!a_SaveID.IsValidPath()) {
					// An invalid name is only logged; the delete still goes to the module.
					Debug.LogError("Name " + a_SaveID + "] is not a valid name.");
				}
			}

			if (PrimaryStorageModule != null) {
				PrimaryStorageModule.DeleteFile(a_SaveID, a_Callback);
			} else {
				if (a_Callback != null) {
					a_Callback(false);
				}
			}
		}

		/// <summary>
		/// Load the storage for the given user.
		/// </summary>
		public void LoadStorageForUser(IConsoleUser a_ConsoleUser, Action<bool, byte[]> a_Callback, string a_SaveID = null) {
			try {
				if (RootConsoleManager.Instance.ConsoleManagerConfig.m_PlatformsToUseUnityPlayerPrefsOn.Contains(Application.platform)) {
					a_Callback(true, null);
					return;
				}
				if (a_SaveID != null) {
					if (!a_SaveID.IsValidPath()) {
						throw new Exception("Name [" + a_SaveID + "] is not a valid name.");
					}
				}

				// A null user is thrown and caught below, so the caller gets (false, null).
				if (a_ConsoleUser == null) {
					throw new Exception("[StorageManager] :: Load Storage :: No Consule User Detected");
				}

				if (PrimaryStorageModule != null) {
					PrimaryStorageModule.LoadStorageForUser(a_ConsoleUser, (a_Success, a_Bytes) => {
						// The caller's callback runs before the event, and both receive the
						// module's result unchanged.
						IsStorageLoaded = true;
						if (a_Callback != null) {
							a_Callback(a_Success, a_Bytes);
						}
						if (OnStorageLoadedForUser != null) {
							OnStorageLoadedForUser(a_ConsoleUser, a_Success, a_Bytes);
						}
					}, a_SaveID);
				} else {
					throw new Exception(string.Format("No Primary Storage Module Detected"));
				}
			} catch (Exception ex) {
				Debug.LogError("[Storage Manager] Exception in Load Storage : " + ex);
				if (a_Callback != null) {
					a_Callback(false, null);
				}
			}
		}

		/// <summary>
		/// Save the data to storage for the given user.
		/// </summary>
		public void SaveStorageForUser(IConsoleUser a_ConsoleUser, byte[] a_DataToSave, Action<bool> a_Callback, string a_SaveID = null) {
			Debug.LogError("[Storage Manager] Do Save Storage");
			if (RootConsoleManager.Instance.ConsoleManagerConfig.m_PlatformsToUseUnityPlayerPrefsOn.Contains(Application.platform)) {
				a_Callback(true);
				return;
			}

			// Unlike SaveFile, this path neither validates the save ID nor checks remaining space.
			if (PrimaryStorageModule != null) {
				PrimaryStorageModule.SaveStorageForUser(a_ConsoleUser, a_DataToSave, (a_Success) => {
					Debug.LogError("[Storage Manager] Save Storage Complete");
					if (a_Callback != null) {
						a_Callback(a_Success);
					}
					if (OnStorageSavedForUser != null) {
						// Subscribers receive the exact bytes given to this call, whether or not
						// the save succeeded.
						OnStorageSavedForUser(a_ConsoleUser, a_Success, a_DataToSave);
					}
				}, a_SaveID);
			} else {
				Debug.LogError("[Storage Manager] No Primary Module");
				if (a_Callback != null) {
					a_Callback(false);
				}
			}
		}

		public void LoadPlayerPrefs(Action<bool> a_Callback = null) {
			ConsolePlayerPrefs.EnableAutoSave();
			StorageManager.Instance.LoadStorageForUser(ConsoleUserManager.Instance.PrimaryUser, (a, b) => {
				if (a) {
					// Prefs are only replaced on success. With the Editor module a missing file
					// still counts as success and hands over null bytes.
					ConsolePlayerPrefs.DeserializePlayerPrefs(b);
				}
				if (a_Callback != null) {
					a_Callback(a);
				}
			});
		}

		public void SavePlayerPrefs(Action<bool> a_Callback = null) {
			// Serialised before the platform check, even though platforms that use Unity
			// PlayerPrefs discard the result.
			byte[] fileData = ConsolePlayerPrefs.SerializePlayerPrefsToBytes();

			if (RootConsoleManager.Instance.ConsoleManagerConfig.m_PlatformsToUseUnityPlayerPrefsOn.Contains(Application.platform)) {
				if (a_Callback != null) {
					a_Callback(true);
				}
				return;
			} else {
				Debug.LogError("SAVE PREFS // NOT USING PLAYER PREFS");
				// With nothing to save, an "Initialization" key is set so the written blob is not
				// empty.
				if (fileData == null || fileData.Length == 0) {
					Debug.Log("[ConsoleStartup] Creating New Player Prefs...");
					ConsolePlayerPrefs.SetInt("Initialization", 1);
					fileData = ConsolePlayerPrefs.SerializePlayerPrefsToBytes();
				}
				StorageManager.Instance.SaveStorageForUser(ConsoleUserManager.Instance.PrimaryUser, fileData, (a) => {
					if (a_Callback != null) {
						a_Callback(a);
					}
				}, "PlayerPrefs");
			}
		}

		/// <summary>
		/// Unload the current save storage from the console.
		/// </summary>
		public void UnloadStorage() {
			IsStorageLoaded = false;
			if (PrimaryStorageModule != null) {
				PrimaryStorageModule.CleanupStorage();
			}
		}

		/// <summary>
		/// Returns the amount of space left on the default storage dir
		/// </summary>
		public void RemainingStorageSpace(Action<bool, long> a_Callback) {
			try {
				if (PrimaryStorageModule != null) {
					PrimaryStorageModule.GetRemainingSpace(a_Callback);
				} else {
					throw new Exception(string.Format("No Primary Storage Module Detected"));
				}
			} catch (Exception ex) {
				Debug.LogError("[Storage Manager] Exception in Remaining Storage Space : " + ex);
				// A failed lookup reports 0 bytes. SaveFile checks the false flag and fails the
				// save without comparing sizes.
				a_Callback(false, 0);
			}
		}

		/// <summary>
		/// Get a group of files in the game's storage area.
		/// </summary>
		public void GetStoredFileNames(Action<bool, string[]> a_Callback) {
			try {
				// On platforms that use Unity PlayerPrefs the name list is null even though
				// success is reported.
				if (RootConsoleManager.Instance.ConsoleManagerConfig.m_PlatformsToUseUnityPlayerPrefsOn.Contains(Application.platform)) {
					a_Callback(true, null);
					return;
				}
				Debug.LogError("SAVE PREFS // NOT USING PLAYER PREFS");
				if (PrimaryStorageModule != null) {
					PrimaryStorageModule.GetStoredFileNames(a_Callback);
				} else {
					throw new Exception(string.Format("No Primary Storage Module Detected"));
				}
			} catch (Exception ex) {
				Debug.LogError("[Storage Manager] Exception in Get Stored File Names: " + ex);
				a_Callback(false, null);
			}
		}
	}
}
