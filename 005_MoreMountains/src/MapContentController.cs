/*
 * Drives the map menu's detail panel. It fills the panel with a localized location name, body text
 * and image, or shows a default locked placeholder instead. Each frame it also lets player 0
 * switch between a map view and a descriptive view. Populate sets each localization key on its
 * localized text component and also writes the localized string directly into the matching text
 * field. The panel's open state is tracked by Show and Hide alongside the GameObject's active
 * state.
 */
using System;
using Assets.SimpleLocalization;
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
 

 
public class MapContentController : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI _locationName;
	[SerializeField]
	private TextMeshProUGUI _text;
	[SerializeField]
	private ScrollRect _scrollRect;
	[SerializeField]
	private Image _image;
	
	[SerializeField]
	private Assets.SimpleLocalization.LocalizedTextMeshProUGUI _localizedText;
	[SerializeField]
	private Assets.SimpleLocalization.LocalizedTextMeshProUGUI _locationNamelocalizedText;

	[SerializeField]
	private GameObject _defaultLockedContent;
	[SerializeField]
	private GameObject _populatedLockedContent;
	
	[SerializeField]
	private MapView _mapView;
	[SerializeField]
	private GameObject _descriptiveView;
	[SerializeField]
	private Selectable _scrollbar;
	 
	private bool _isOpen;
	 
	/// <summary>
	/// Starts true, so the first toggle press hides the map view; the flag, not the objects' active
	/// state, decides which branch runs.
	/// </summary>
	private bool _isMapViewOpen = true;
	/// <summary>
	/// Polls the Rewired action with id 47 for player 0; GetButtonDown reports only the frame of
	/// the press, so holding the button toggles once.
	/// </summary>
	public void Update()
	{
		// Toggle between the map view and the descriptive view
		if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown(47))
		{
			if (_isMapViewOpen)
			{
				_isMapViewOpen = false;
				_mapView.gameObject.SetActive(false);
				_descriptiveView.SetActive(true);	
			}
			else
			{
				// The null check covers nothing being selected. When the scrollbar holds focus,
				// selection is moved to its left navigation target before the views swap.
				if (Doozy.Engine.UI.Base.UIComponentBase<Doozy.Engine.UI.UIView>.UnityEventSystem.currentSelectedGameObject!= null && ( Doozy.Engine.UI.Base.UIComponentBase<Doozy.Engine.UI.UIView>.UnityEventSystem.currentSelectedGameObject).Equals( _scrollbar.gameObject))
				{
					Doozy.Engine.UI.Base.UIComponentBase<Doozy.Engine.UI.UIView>.UnityEventSystem.SetSelectedGameObject(_scrollbar.navigation.selectOnLeft.gameObject);
					
				}
					
				
				
				_isMapViewOpen = true;
				
				_mapView.gameObject.SetActive(true);
				_descriptiveView.SetActive(false);	
				
			}
			
			
		}
	}

	public void Populate(string localizationKey,string locationNameLocalizationKey, Sprite sprite)
	{
		// A normalized vertical position of 1 is the top of a Unity ScrollRect, so each new
		// content starts scrolled to its beginning.
		_scrollRect.verticalNormalizedPosition = 1f;
		Show();
		_image.sprite = sprite;
		_localizedText.SetLocalizationKey(localizationKey);
		_text.text = LocalizationManager.Localize(localizationKey);
		_locationNamelocalizedText.SetLocalizationKey(locationNameLocalizationKey);
		_locationName.text = LocalizationManager.Localize(locationNameLocalizationKey);
		// Populated content replaces the locked placeholder; PopulateDefaultLocked does the
		// reverse and leaves the texts and image as they were.
		_populatedLockedContent.SetActive(true);
		_defaultLockedContent.SetActive(false);

		
	}
 
	
	public void PopulateDefaultLocked()
	{
		_populatedLockedContent.SetActive(false);
		_defaultLockedContent.SetActive(true);
	}
	 


	public void Show()
	{
		gameObject.SetActive(true);
		_isOpen = true;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		_isOpen = false;
	}
	
}
