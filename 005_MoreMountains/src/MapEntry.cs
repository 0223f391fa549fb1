/*
 * One selectable entry in the map menu list, tied to a content ID, a map area, an island map and
 * optionally an artifact tracker. Initialize must run first. It wires the button's select,
 * deselect and click events to this entry, removing earlier listeners so repeated calls don't
 * stack, and stores the MapMenuController that fills the detail panel. Selecting shows the island
 * map, highlights the area and asks the controller for either the content or the locked
 * placeholder. Selecting a newly unlocked entry clears its badge and raises a MarkAsSeen event for
 * the controller.
 */
using Assets.SimpleLocalization;
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

[RequireComponent(typeof(Doozy.Engine.UI.UIButton))]
public class MapEntry : MonoBehaviour
{
	#region SerializableFields
	[SerializeField]
	private Doozy.Engine.UI.UIButton _UIbutton;
	[SerializeField]
	private Selectable _contentScrollbar;
	[SerializeField]
	private GameObject _newUnlockedIcon;
	[SerializeField]
	private GameObject _unlockedGraphic;
	[SerializeField]
	private GameObject _lockedGraphic;
	[SerializeField]
	private string _contentID;

	[Space(20)]
	[SerializeField]
	private MapArea _mapArea;
	[SerializeField]
	private MapView _mapAreasDisplay;
	[SerializeField]
	MapView.IslandMaps _island;
	[Space(20)]
	[SerializeField]
	private ArtifactTracker _artifact;
	 
	
	#endregion
	
	#region PrivateFields
	private bool _isUnlocked;
	private bool _isNewUnlock;

	private MapMenuController _contentController;
	#endregion
	#region Properties
	public Button Button => _UIbutton.Button;
	public string ContentID => _contentID;
	#endregion

	 
	public void Initialize(MapMenuController contentController)
	{
		// Falls back to the UIButton on the same object, which RequireComponent guarantees exists.
		if (_UIbutton == null)
		{
			_UIbutton = GetComponent<Doozy.Engine.UI.UIButton>();
		}

		_UIbutton.OnSelected.Enabled = true;
		_UIbutton.OnSelected.OnTrigger.Event.RemoveAllListeners();
		_UIbutton.OnSelected.OnTrigger.Event.AddListener(OnButtonSelected);

		_UIbutton.OnDeselected.Enabled = true;
		_UIbutton.OnDeselected.OnTrigger.Event.RemoveAllListeners();
		_UIbutton.OnDeselected.OnTrigger.Event.AddListener(OnButtonDeselected);

		_UIbutton.Button.onClick.RemoveAllListeners();
		_UIbutton.Button.onClick.AddListener(OnButtonClicked);

		

		_contentController = contentController;
		
		_newUnlockedIcon.SetActive(false);
		 
		_mapArea.Initialize();
		if (_artifact!=null)
		{
			_artifact.Initialize();
		}
		
	}

	public void SetUnlocked(bool unlocked)
	{
		_isUnlocked = unlocked;
		_unlockedGraphic.SetActive(unlocked);
		_lockedGraphic.SetActive(!unlocked);

		_mapArea.SetUnlocked(unlocked);
	 
	}

	/// <summary>
	/// Passing true shows the new-unlock badge and flags the entry as new; false hides it and
	/// clears the flag.
	/// </summary>
	public void SetNewUnlock(bool seen)
	{
		_newUnlockedIcon.SetActive(seen);
		_isNewUnlock= seen;
	}


	#region ButtonActions
	private void OnButtonSelected()
	{
	 
		_mapAreasDisplay.ShowMap(_island);
		_mapArea.Select();
		if (_artifact!=null)
		{
			_artifact.SetVisible(true);
		}
		
			// Locked entries still show their island map and area on selection; only the detail
			// panel content differs.
			if (_isUnlocked)
			{
				_contentController.PopulateContent(_contentID);
				if (_isNewUnlock)
				{
					SetNewUnlock(false);
					// MapMenuController handles this event by clearing the manager's new flag,
					// removing the entry from its island's new set and updating the badges.
					MMEventManager.TriggerEvent(
						new UnlockablesEvent(_contentID, UnlockableEventType.MarkAsSeen));
				}
			 
			}
			else
			{
				_contentController.PopulateDefaultLockedContent();	
			}
		
 	}
		
	private void OnButtonDeselected()
	{	_mapArea.Deselect();
		if (_artifact!=null)
		{
			_artifact.SetVisible(false);
		}
	}
 
	private void OnButtonClicked()
	{
		// Focus moves to the content scrollbar only when it is active, so clicking a locked entry
		// whose scrollbar is hidden just reselects the area.
		if (_contentScrollbar.isActiveAndEnabled)
		{
			Doozy.Engine.UI.Base.UIComponentBase<Doozy.Engine.UI.UIView>.UnityEventSystem.SetSelectedGameObject(_contentScrollbar.gameObject);
		}

		_mapArea.Select();
	}
	
	#endregion



}
