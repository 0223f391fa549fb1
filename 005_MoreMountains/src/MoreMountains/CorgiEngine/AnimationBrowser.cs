/*
 * Fills a UI dropdown with the names of RootObject's direct children at start. When the selection
 * changes, it turns on the child whose name matches the chosen option and turns off the one picked
 * before. Only the last pick is tracked, so children already active stay on until picked and
 * replaced.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class AnimationBrowser : MonoBehaviour
	{
		public GameObject RootObject;
		public GameObject DropDownObject;
		private GameObject _previouslySelected;

		void Start()
		{
			Dropdown dropDown = DropDownObject.GetComponent<Dropdown>();
			for (int i = 0; i < RootObject.transform.childCount; i++)
			{
				Dropdown.OptionData newOption = new Dropdown.OptionData();
				newOption.text = RootObject.transform.GetChild(i).name;
				dropDown.options.Add(newOption);
			}
		}

		public void OnDropdownChanged(Dropdown dropdown)
		{
			string option = dropdown.options[dropdown.value].text;
			// The option text is used as a name lookup under RootObject. If no child matches,
			// nothing changes and the previous pick stays on.
			if (RootObject.transform.Find(option) != null)
			{
				GameObject newlySelected = RootObject.transform.Find(option).gameObject;
				if (newlySelected != null)
				{
					if (_previouslySelected != null)
					{
						_previouslySelected.SetActive(false);
					}
					newlySelected.SetActive(true);
					_previouslySelected = newlySelected;
				}
			}
		}
	}
}
