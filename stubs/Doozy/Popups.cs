// Stand-in for Doozy UI's popups (Doozy.Engine.UI): instant show/hide with events, content references, and the popup queue.
using System;
using System.Collections.Generic;
using Doozy.Engine.UI.Base;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Doozy.Engine.UI
{
	[Serializable]
	public class UIPopupBehavior
	{
		public UIAction OnStart = new UIAction();
		public UIAction OnFinished = new UIAction();
	}

	/// <summary>The popup's labels, buttons and images, with setters for their texts and click callbacks.</summary>
	[Serializable]
	public class UIPopupContentReferences
	{
		public List<GameObject> Labels = new List<GameObject>();
		public List<UIButton> Buttons = new List<UIButton>();

		public bool HasButtons { get { return Buttons != null && Buttons.Count > 0; } }

		/// <summary>Sets label i's Text or TMP_Text to texts[i].</summary>
		public void SetLabelsTexts(params string[] texts)
		{
			for (int i = 0; i < Labels.Count && i < texts.Length; i++)
			{
				if (Labels[i] == null) continue;
				var text = Labels[i].GetComponent<Text>();
				if (text != null) { text.text = texts[i]; continue; }
				var tmp = Labels[i].GetComponent<TMP_Text>();
				if (tmp != null) tmp.text = texts[i];
			}
		}

		public void SetButtonsLabels(params string[] labels)
		{
			for (int i = 0; i < Buttons.Count && i < labels.Length; i++)
				if (Buttons[i] != null) Buttons[i].SetLabelText(labels[i]);
		}

		/// <summary>Button i's OnClick event gets callbacks[i] in place of its listeners.</summary>
		public void SetButtonsCallbacks(params UnityAction[] callbacks)
		{
			for (int i = 0; i < Buttons.Count && i < callbacks.Length; i++)
			{
				if (Buttons[i] == null) continue;
				Buttons[i].OnClick.OnTrigger.Event.RemoveAllListeners();
				if (callbacks[i] != null) Buttons[i].OnClick.OnTrigger.Event.AddListener(callbacks[i]);
			}
		}
	}

	/// <summary>
	/// Show/Hide are instant and fire ShowBehavior/HideBehavior OnStart then OnFinished. Showing moves it under
	/// ParentTransformTarget when set; a queued popup leaves the queue when hidden and the next one shows.
	/// </summary>
	public class UIPopup : UIComponentBase<UIPopup>
	{
		public string PopupName;
		public UIPopupContentReferences Data = new UIPopupContentReferences();
		public UIPopupBehavior ShowBehavior = new UIPopupBehavior();
		public UIPopupBehavior HideBehavior = new UIPopupBehavior();
		public bool AddToPopupQueue;
		public bool AutoSelectButtonAfterShow;
		public GameObject SelectedButton;
		public RectTransform ParentTransformTarget;
		public VisibilityState Visibility = VisibilityState.NotVisible;

		public bool IsVisible { get { return Visibility == VisibilityState.Visible; } }
		public bool IsHidden { get { return Visibility == VisibilityState.NotVisible; } }

		public static UIPopup GetPopup(string popupName) { return UIPopupManager.GetPopup(popupName); }

		public void Show(bool instantAction = false)
		{
			if (ParentTransformTarget != null && transform.parent != ParentTransformTarget) transform.SetParent(ParentTransformTarget, false);
			if (!gameObject.activeSelf) gameObject.SetActive(true);
			Visibility = VisibilityState.Showing;
			ShowBehavior.OnStart.Invoke(gameObject);
			Visibility = VisibilityState.Visible;
			if (AutoSelectButtonAfterShow && SelectedButton != null) UnityEventSystem.SetSelectedGameObject(SelectedButton);
			ShowBehavior.OnFinished.Invoke(gameObject);
		}

		public void Hide(bool instantAction = false)
		{
			Visibility = VisibilityState.Hiding;
			HideBehavior.OnStart.Invoke(gameObject);
			Visibility = VisibilityState.NotVisible;
			HideBehavior.OnFinished.Invoke(gameObject);
			UIPopupManager.PopupHidden(this);
		}
	}

	public class UIPopupQueueData
	{
		public UIPopup Popup;
		public bool InstantAction;

		public UIPopupQueueData(UIPopup popup, bool instantAction) { Popup = popup; InstantAction = instantAction; }
	}

	public static class UIPopupManager
	{
		/// <summary>Popup name → prefab, as Doozy's popup database holds them. Whoever builds the scene fills it.</summary>
		public static readonly Dictionary<string, GameObject> Database = new Dictionary<string, GameObject>();

		public static readonly List<UIPopupQueueData> PopupQueue = new List<UIPopupQueueData>();

		/// <summary>A new, hidden instance of the named popup's prefab, or null when the database has no such popup.</summary>
		public static UIPopup GetPopup(string popupName)
		{
			GameObject prefab;
			if (string.IsNullOrEmpty(popupName) || !Database.TryGetValue(popupName, out prefab) || prefab == null)
			{
				Debug.Log("[UIPopupManager] GetPopup: no popup named '" + popupName + "' in the popup database.");
				return null;
			}
			var popup = UnityEngine.Object.Instantiate(prefab).GetComponent<UIPopup>();
			if (popup == null) return null;
			popup.PopupName = popupName;
			popup.Visibility = VisibilityState.NotVisible;
			return popup;
		}

		/// <summary>Shows the popup now, or queues it and shows it when the popups queued before it have hidden.</summary>
		public static void ShowPopup(UIPopup popup, bool addToPopupQueue, bool instantAction, RectTransform parent = null)
		{
			if (popup == null) return;
			if (parent != null) popup.ParentTransformTarget = parent;
			if (!addToPopupQueue) { popup.Show(instantAction); return; }
			PopupQueue.Add(new UIPopupQueueData(popup, instantAction));
			if (PopupQueue.Count == 1) popup.Show(instantAction);
		}

		public static void PopupHidden(UIPopup popup)
		{
			int index = PopupQueue.FindIndex(q => q.Popup == popup);
			if (index < 0) return;
			PopupQueue.RemoveAt(index);
			if (index == 0 && PopupQueue.Count > 0 && PopupQueue[0].Popup != null) PopupQueue[0].Popup.Show(PopupQueue[0].InstantAction);
		}
	}
}
