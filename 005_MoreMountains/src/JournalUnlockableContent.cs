/*
 * Serializable record for a journal unlockable: an ID, localization keys for the name and text,
 * and a category.
 */
using System;
using UnityEngine;

[Serializable]
public class JournalUnlockableContent
{
	[SerializeField]
	private string _id;
	[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
	public string EntryNameLocalizationKey;
	[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
	public string TextContentLocalizationKey;
	public JournalCategories Category;

	public string ID => _id;
}
