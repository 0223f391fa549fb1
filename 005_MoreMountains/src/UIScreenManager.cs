using MoreMountains.CorgiEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MoreMountains.Tools;

/// <summary>
/// This class manages all the UIScreens within the Scene.
/// </summary> 
public class UIScreenManager : MonoBehaviour
{
	public Animator initiallyOpen;
	public GameObject initiallyOpenButtons;

	[ReadOnly]
	public int MenuLevel;

	private Animator m_Open;
	private GameObject m_OpenButtons;
	private int m_OpenParameterId;
	private GameObject m_PreviouslySelected;

	const string k_OpenTransitionName = "Open";
	const string k_ClosedStateName = "Closed";

	/// <summary>
	/// Gets the parameter identifier that we use to open the panel, and activates it if it is required
	/// </summary>
	public void Start()
	{
		// Computed once here; OpenPanel and the close methods use this id, so they need Start to
		// have run first.
		m_OpenParameterId = Animator.StringToHash (k_OpenTransitionName);

		if (initiallyOpen == null)
			return;

		OpenPanel(initiallyOpen, initiallyOpenButtons);
	}

	/// <summary>
	/// Opens the desired panel.
	/// </summary>
	/// <param name="anim">The animator that controls the panel.</param> 
	/// <param name="buttons">Buttons.</param> 
	public void OpenPanel(Animator anim, GameObject buttons = null)
	{
		// Old buttons are hidden only when a different panel is opened; opening the same panel
		// again returns and leaves its buttons as they are.
		if (m_OpenButtons != null && m_Open != anim) 
		{
			m_OpenButtons.SetActive (false);
		}

		if (m_Open == anim)
			return;

		m_OpenButtons = buttons;

		if (buttons != null) 
		{
			buttons.SetActive (true);
		}

		// Navigation is blocked during the switch and turned back on by EnableInput after 0.15 s
		// of real time, so this also works while time is paused.
		EventSystem.current.sendNavigationEvents = false;

		anim.gameObject.SetActive (true);
		// Taken before CloseCurrent, which restores the old panel's previous selection; taking it
		// afterwards would record that selection instead.
		var newPreviouslySelected = EventSystem.current.currentSelectedGameObject;

		anim.transform.SetAsLastSibling();

		// False keeps the old panel's object active after its closing animation.
		CloseCurrent(false);

		m_PreviouslySelected = newPreviouslySelected;

		m_Open = anim;
		m_Open.SetBool(m_OpenParameterId, true);

		// Null when the panel has no active, interactable Selectable, which leaves nothing
		// selected.
		GameObject go = FindFirstEnabledSelectable(anim.gameObject);

		SetSelected(go);

		if (anim.gameObject.GetComponent<UIInvokeEventsOnOpenPanel> ()) 
		{
			anim.gameObject.GetComponent<UIInvokeEventsOnOpenPanel> ().InvokeEvents ();

		}

		StartCoroutine(EnableInput(0.15f));
	}

	public void OpenPanelWithoutFunctionality(Animator anim, GameObject buttons = null)
	{
		anim.gameObject.SetActive(true);
		anim.transform.SetAsLastSibling();
		anim.SetBool(m_OpenParameterId, true);
	}

	public void ClosePanelWithoutFunctionality(Animator anim)
	{

		anim.SetBool(m_OpenParameterId, false);
	}


	IEnumerator EnableInput(float delay)
	{
		yield return new WaitForSecondsRealtime (delay);
		EventSystem.current.sendNavigationEvents = true;
	}

	/// <summary>
	/// Inactive children are gathered but rejected by IsActive; the first match in hierarchy order
	/// wins.
	/// </summary>
	static GameObject FindFirstEnabledSelectable (GameObject gameObject)
	{
		GameObject go = null;
		var selectables = gameObject.GetComponentsInChildren<Selectable> (true);
		foreach (var selectable in selectables) {
			if (selectable.IsActive () && selectable.IsInteractable ()) {
				go = selectable.gameObject;
					break;
			}

		}
		return go;
	}

	/// <summary>
	/// Closes the currently open panel and restores the previously selected element.
	/// </summary> 
	/// <param name="wantToClose">Whether the panel gets deactivated once its closed state is reached.</param>
	public void CloseCurrent(bool wantToClose = false)
	{
		if (m_Open == null)
			return;

		m_Open.SetBool(m_OpenParameterId, false);
		SetSelected(m_PreviouslySelected);

		StartCoroutine(DisablePanelDeleyed(m_Open, wantToClose));
		m_Open = null;
	}

	/// <summary>
	/// Only when doClose is true, this waits each frame until layer 0 settles in the Closed state.
	/// If the Open bool is set again meanwhile, the panel stays active.
	/// </summary>
	IEnumerator DisablePanelDeleyed(Animator anim, bool doClose)
	{
		bool closedStateReached = false;
		bool wantToClose = doClose;
		while (!closedStateReached & wantToClose)
		{
			if (!anim.IsInTransition(0))
				closedStateReached = anim.GetCurrentAnimatorStateInfo(0).IsName(k_ClosedStateName);

			wantToClose = !anim.GetBool(m_OpenParameterId);

			yield return new WaitForEndOfFrame();
		}

		if (wantToClose)
			anim.gameObject.SetActive(false);
	}

	private void SetSelected(GameObject go)
	{

		EventSystem.current.SetSelectedGameObject(go);
	}

	public void IncreaseMenuLevel()
	{
		MenuLevel++;
	}

	public void DecreaseMenuLevel()
	{
		MenuLevel--;
	}
}
