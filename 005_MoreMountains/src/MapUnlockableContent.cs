/*
 * Serializable record for a map location unlockable. It holds an ID, an island, a location name, a
 * sprite, and localization keys for the name and text. The ID, name and sprite are edited only in
 * the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class MapUnlockableContent
{
	[SerializeField] 
	private string                          _id;
	public MapIslandsEnum Island;
	[SerializeField] 
	private string                          _locationName;
	[SerializeField] 
	private Sprite                          _sprite;
	/// <summary>
	/// The lowercase name is the location's localization key.
	/// </summary>
	[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
	public string localizationKey;
	[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
	public string TextContentLocalizationKey;
	public string ID           => _id;
	public string LocationName => _locationName;
	public Sprite Sprite       => _sprite;
}
