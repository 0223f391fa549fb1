/*
 * Player options with their defaults, as written to JSON by SettingsManager. The Range attributes
 * only limit the Inspector sliders.
 */
using System;
using UnityEngine;

[Serializable]
public class Settings
{
	public bool IsFestivitiesDecorationEnabled = true;
	public bool IsMusicOn = true;
	public bool IsSfxOn = true;
	public bool IsVsyncOn = true;
	public bool IsFullScreen = true;
	public int ResolutionX = 1920;
	public int ResolutionY = 1080;
	[Range(0f, 1f)]
	public float MusicVolume = 0.9f;
	[Range(0f, 1f)]
	public float SfxVolume = 0.9f;
	public string Language = "English";
	public bool IsVibrationOn = true;
}
