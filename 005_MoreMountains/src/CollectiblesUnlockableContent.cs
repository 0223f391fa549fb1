/*
 * Serializable Inspector record for one collectible unlockable. It holds an ID, localization keys
 * for the name and text, a category, and a sprite and animator setup for display.
 */
using System;
using UnityEngine;

[Serializable]
public class CollectiblesUnlockableContent
{
	/// <summary>
	/// The private serialized ID is read-only outside the Inspector.
	/// </summary>
	[SerializeField]
	private string _id;
	[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
	public string EntryNameLocalizationKey;
	[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
	public string TextContentLocalizationKey;
	public CollectiblesCategories Category;
	public Sprite Sprite;
	public RuntimeAnimatorController Controller;
	public string AnimatorParameter;
	public string ID => _id;
}
