/*
 * Static store for player settings. They are kept as UTF-8 JSON under a single ConsolePlayerPrefs
 * key and loaded lazily on first access. Loading applies every value to its engine or game system
 * through the same setters the menus use. Those setters only change memory, so SaveSettings must
 * be called to persist them. The setters reach GameManager, SoundManager, HUD-related and input
 * singletons, which must already exist.
 */
using System;
using System.Text;
using Assets.SimpleLocalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public static class SettingsManager
{
	private const string _saveFileName = "Settings.settings";
	
	private static Settings _settings;

	/// <summary>
	/// The first read triggers LoadSettings. The setters called by LoadSettings read this property
	/// again, but by then _settings is set, so it does not recurse.
	/// </summary>
	public static Settings Settings
	{
		get
		{
			if(_settings == null)
			{
				LoadSettings();
			}
			
			return _settings;
		}
	}

	/// <summary>
	/// With a saved key, the stored JSON is used. Without one, defaults with a null Language are
	/// written and saved right away. Every value is then pushed to its system.
	/// </summary>
	public static void LoadSettings()
	{
		if(ConsolePlayerPrefs.HasKey(_saveFileName))
		{
			var input = ConsolePlayerPrefs.GetBytes(_saveFileName);   
			_settings = DeserializeSettings(input);
		}
		else
		{
			Settings settings = new Settings();
			// A null language makes SetLanguage return early, so a first launch keeps whatever
			// language the localization systems already had.
			settings.Language = null;
			ConsolePlayerPrefs.SetBytes(_saveFileName, SerializeSettings(settings));
			ConsolePlayerPrefs.Save();

			// An already loaded _settings is kept rather than being replaced by fresh defaults.
			if(_settings == null)
			{
				_settings = settings;
			}
		}

		SetMusicVolume(Settings.MusicVolume);
		SetSfxVolume(Settings.SfxVolume);
		SetVsync(Settings.IsVsyncOn);
		SetLanguage(Settings.Language);
		SetControllerVibration(Settings.IsVibrationOn);
		// Full screen is applied before resolution, because SetResolution reads IsFullScreen.
		SetFullScreen(Settings.IsFullScreen);
		
		SetResolution(Settings.ResolutionX, Settings.ResolutionY);
		SetFestivitiesDecorations(Settings.IsFestivitiesDecorationEnabled);
	}
	
	public static void SaveSettings()
	{
		// Always serialize settings
		byte[] serializedData = SerializeSettings(Settings);

		// Get the existing saved data
		byte[] existingData = ConsolePlayerPrefs.GetBytes(_saveFileName);

		// Compare serialized data with existing data
		bool dataHasChanged = false;
		// Byte-by-byte comparison of the two JSON encodings. For example, changing MusicVolume
		// from 0.9 to 0.8 keeps the same length, but one byte differs and the new data is written.
		if (serializedData.Length == existingData.Length)
		{
			for (int i = 0; i < serializedData.Length; i++)
			{
				if (serializedData[i] != existingData[i])
				{
					dataHasChanged = true;
					break;
				}
			}
		}
		else
		{
			dataHasChanged = true;
		}

		// Save only if the data has changed
		if (dataHasChanged)
		{
			ConsolePlayerPrefs.SetBytes(_saveFileName, serializedData);
			ConsolePlayerPrefs.Save();
		}
		else
		{
			Debug.Log("[SettingsManager] Settings have not changed, ignoring save.");
		}
	}

	private static byte[] SerializeSettings(Settings settings)
	{
		return Encoding.UTF8.GetBytes(JsonUtility.ToJson(settings));
	}

	/// <summary>
	/// Empty data and JSON that JsonUtility rejects with ArgumentException both fall back to
	/// defaults. These defaults keep Language as "English", unlike the first-launch path.
	/// </summary>
	private static Settings DeserializeSettings(byte[] data)
	{
		if(data == null || data.Length == 0)
		{
			return new Settings();
		}

		try
		{
			Settings settings = JsonUtility.FromJson<Settings>(Encoding.UTF8.GetString(data));
			return settings ?? new Settings();
		}
		catch(ArgumentException)
		{
			return new Settings();
		}
	}
	
	/// <summary>
	/// Flips the flag and notifies the festivities manager through SetFestivitiesDecorations.
	/// </summary>
	public static void FestivitiesDecorationsToggle()
	{
		if(Settings.IsFestivitiesDecorationEnabled)
		{
			SetFestivitiesDecorations(false);
		}
		else
		{
			SetFestivitiesDecorations(true);
		}
	}

	/// <summary>
	/// The flag is stored before the manager is notified, so the manager can read the new value
	/// from Settings.
	/// </summary>
	public static void SetFestivitiesDecorations(bool enabled)
	{
		Settings.IsFestivitiesDecorationEnabled = enabled;

		FestivitiesDatesManager.Instance.FestivityDecorationsSettingsChange();
	}

	public static void SetControllerVibration(bool enabled)
	{
		Settings.IsVibrationOn = enabled;
		BGInputManager.Instance.SetVibrationEnabled(Settings.IsVibrationOn);
	}
	
	/// <summary>
	/// The sound manager is updated first and the value stored after it. Nothing clamps the value
	/// here.
	/// </summary>
	public static void SetMusicVolume(float value)
	{
		PersistentSingleton<SoundManager>.Instance.SetMusicVolume(value);
		Settings.MusicVolume = value;
	}

	public static void SetSfxVolume(float value)
	{
		PersistentSingleton<SoundManager>.Instance.SetSfxVolume(value);
		
		Settings.SfxVolume = value;
	}

	/// <summary>
	/// Applies the resolution with the current full-screen flag.
	/// </summary>
	public static void SetResolution(int x, int y)
	{
		Settings.ResolutionX = x;
		Settings.ResolutionY = y;
		
		Screen.SetResolution(x, y, Settings.IsFullScreen);
	}

	/// <summary>
	/// A vSyncCount of 1 waits for each vertical blank. A vSyncCount of 0 turns syncing off.
	/// </summary>
	public static void SetVsync(bool status)
	{
		Settings.IsVsyncOn = status;
		
		if(status)
		{
			QualitySettings.vSyncCount = 1;
		}
		else
		{
			QualitySettings.vSyncCount = 0;
		}
	}
	
	public static void VsyncToggle()
	{
		if(Settings.IsVsyncOn)
		{
			VsyncOff();
		}
		else
		{
			VsyncOn();
		}
	}

	public static void FullScreenToggle()
	{
		if(Settings.IsFullScreen)
		{
			FullScreenOff();
		}
		else
		{
			FullScreenOn();
		}
	}
	
	public static void SetFullScreen(bool status)
	{
		Settings.IsFullScreen = status;
		Screen.fullScreen = status;
	}

	/// <summary>
	/// Sets the language in the Lean and SimpleLocalization systems, then in the Fungus
	/// localisation if one exists. Its cache is cleared first so that strings are looked up again
	/// in the new language.
	/// </summary>
	public static void SetLanguage(string language)
	{
		if(String.IsNullOrEmpty(language))
		{
			Debug.Log("[SettingsManager] No saved language found, returning.");
			return;
		}

		Settings.Language = language;
		Lean.Localization.LeanLocalization.CurrentLanguage = language;
		LocalizationManager.Language = language;

		if(PersistentSingleton<GameManager>.Instance.FlowchartLocalisation != null)
		{
			PersistentSingleton<GameManager>.Instance.FlowchartLocalisation.ClearLocalizeableCache();
			PersistentSingleton<GameManager>.Instance.FlowchartLocalisation.SetActiveLanguage(LocalizationManager.Language, true);
		}
	}

	private static void VsyncOn()
	{
		SetVsync(true);
	}

	private static void VsyncOff()
	{
		SetVsync(false);
	}

	private static void FullScreenOn()
	{
		SetFullScreen(true);
	}

	private static void FullScreenOff()
	{
		SetFullScreen(false);
	}

	/// <summary>
	/// Deletes the save under the settings key through SaveLoadManager. The in-memory _settings is
	/// left unchanged.
	/// </summary>
	private static void ResetSettings()
	{
		SaveLoadManager.DeleteSave(_saveFileName);
	}
}
