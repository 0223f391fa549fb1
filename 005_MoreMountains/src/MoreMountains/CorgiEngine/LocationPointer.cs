/*
 * Builds four direction labels from localization keys and passes them, with this object's position
 * and Offset, to the HUD pointer prompt. Show and Hide only forward to HUDController.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Serialization;
using Assets.SimpleLocalization;

namespace MoreMountains.CorgiEngine
{
	// shows a pointer prompt with the localized location names for each direction
	public class LocationPointer : MonoBehaviour
	{

		[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
		public string LeftLocation;

		[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
		public string RightLocation;

		[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
		public string UpLocation;

		[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
		public string DownLocation;

		public Vector3 Offset;

		public void Show()
		{
			string leftString = "";
			string rightString = "";
			string upString = "";
			string downString = "";

			// A field left at the "UNASSIGNED STRING!" marker is skipped and keeps an empty label.
			if (LeftLocation != "UNASSIGNED STRING!")
			{
				// A key whose lookup returns "TRANSLATION NOT FOUND!" also gives an empty label. A
				// key that is found is localized twice, once for the comparison and once for the
				// value.
				leftString = LocalizationManager.Localize(LeftLocation) == "TRANSLATION NOT FOUND!" ? "" : LocalizationManager.Localize(LeftLocation);
			}
			if (RightLocation != "UNASSIGNED STRING!")
			{
				rightString = LocalizationManager.Localize(RightLocation) == "TRANSLATION NOT FOUND!" ? "" : LocalizationManager.Localize(RightLocation);
			}
			if (UpLocation != "UNASSIGNED STRING!")
			{
				upString = LocalizationManager.Localize(UpLocation) == "TRANSLATION NOT FOUND!" ? "" : LocalizationManager.Localize(UpLocation);
			}
			if (DownLocation != "UNASSIGNED STRING!")
			{
				downString = LocalizationManager.Localize(DownLocation) == "TRANSLATION NOT FOUND!" ? "" : LocalizationManager.Localize(DownLocation);
			}

			// All four labels are always passed, with unused directions as empty strings.
			HUDController.Instance.ShowPointerPrompt(transform.position, Offset, leftString, rightString, upString, downString);
		}

		public void Hide()
		{
			HUDController.Instance.HidePointerPrompt();
		}
	}
}
