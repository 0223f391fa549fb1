/*
 * Serializable Inspector record for one Beastiary unlockable. It holds an ID, a category,
 * localization keys for the entry name and text, and a sprite and animator setup for display.
 */
using System;
using UnityEngine;

[Serializable]
public class BeastiaryUnlockableContent
{
	/// <summary>
	/// The ID is serialized privately, so it is edited only in the Inspector and read through ID.
	/// </summary>
	[SerializeField]
	private string _id;
	public BeastiaryCategories Category;
	[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
	public string EntryNameLocalizationKey;
	[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
	public string TextContentLocalizationKey;
	public Sprite Sprite;
	public RuntimeAnimatorController Controller;
	public string AnimatorParameter;
	public string ID => _id;
}
