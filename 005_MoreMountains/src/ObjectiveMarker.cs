/*
 * Marker for an objective, identified by a serialized marker ID and a localization key chosen in
 * the inspector from a filtered string list; Initialize hides the marker object and
 * SetActiveMarker shows or hides it.
 */
using UnityEngine;

public class ObjectiveMarker : MonoBehaviour
{
 

	[SerializeField]
	private GameObject _markerObject;
	[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
	public string ObjectiveLocalizationKey;
	[SerializeField]
	private string _markerID;
	private bool _isActiveObjective;
	public string MarkerID => _markerID;

	public void Initialize()
	{
		_isActiveObjective = false;
		_markerObject.SetActive(false);
		
	 
		 
	}
	public void SetActiveMarker(bool isActive)
	{
		_isActiveObjective = isActive;
		_markerObject.SetActive(isActive);
	}
}
