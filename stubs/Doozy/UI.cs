// Stand-in for Doozy UI's components (Doozy.Engine.UI): views, buttons and toggles keep their state and fire their behaviours' events; showing and hiding is instant.
using System;
using Doozy.Engine.Events;
using Doozy.Engine.UI.Base;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Doozy.Engine.UI.Base
{
	public abstract class UIComponentBase<T> : MonoBehaviour where T : MonoBehaviour
	{
		/// <summary>The scene's EventSystem; one is added when the scene has none.</summary>
		public static EventSystem UnityEventSystem
		{
			get
			{
				if (EventSystem.current == null) new GameObject("EventSystem").AddComponent<EventSystem>();
				return EventSystem.current;
			}
		}
	}
}

namespace Doozy.Engine.UI
{
	public enum VisibilityState { Visible, NotVisible, Hiding, Showing }

	/// <summary>What a behaviour runs when triggered: a UnityEvent and a C# action that gets the source object.</summary>
	[Serializable]
	public class UIAction
	{
		public UnityEvent Event = new UnityEvent();
		public Action<GameObject> Action = delegate { };

		public void Invoke(GameObject source)
		{
			if (Event != null) Event.Invoke();
			if (Action != null) Action(source);
		}
	}

	[Serializable]
	public class UIViewBehavior
	{
		public UIAction OnStart = new UIAction();
		public UIAction OnFinished = new UIAction();
	}

	[Serializable]
	public class UIButtonBehavior
	{
		public bool Enabled = true;
		public UIAction OnTrigger = new UIAction();

		public void Invoke(GameObject source) { if (Enabled) OnTrigger.Invoke(source); }
	}

	[Serializable]
	public class UIToggleBehavior
	{
		public bool Enabled = true;
		public UIAction OnToggleOn = new UIAction();
		public UIAction OnToggleOff = new UIAction();

		public void Invoke(GameObject source, bool isOn) { if (Enabled) (isOn ? OnToggleOn : OnToggleOff).Invoke(source); }
	}

	/// <summary>
	/// Show and Hide are instant: Show goes Showing → Visible firing ShowBehavior.OnStart then OnFinished
	/// (and selects SelectedButton when AutoSelectButtonAfterShow); Hide goes Hiding → NotVisible the same way.
	/// </summary>
	public class UIView : UIComponentBase<UIView>
	{
		public UIViewBehavior ShowBehavior = new UIViewBehavior();
		public UIViewBehavior HideBehavior = new UIViewBehavior();
		public GameObject SelectedButton;
		public bool AutoSelectButtonAfterShow;
		public VisibilityState Visibility = VisibilityState.Visible;

		public bool IsHidden { get { return Visibility == VisibilityState.NotVisible; } }
		public bool IsHiding { get { return Visibility == VisibilityState.Hiding; } }

		public void Show(bool instantAction = false)
		{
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
		}
	}

	/// <summary>Wraps the Unity Button on its object. ExecuteClick (a click) fires the Button's onClick and OnClick when interactable;
	/// selection fires OnSelected/OnDeselected.</summary>
	public class UIButton : UIComponentBase<UIButton>, ISelectHandler, IDeselectHandler, ISubmitHandler
	{
		public UIButtonBehavior OnClick = new UIButtonBehavior();
		public UIButtonBehavior OnSelected = new UIButtonBehavior();
		public UIButtonBehavior OnDeselected = new UIButtonBehavior();
		public TextMeshProUGUI TextMeshProLabel;
		public Text TextLabel;

		Button m_Button;

		public Button Button
		{
			get
			{
				if (m_Button == null) m_Button = GetComponent<Button>() ?? gameObject.AddComponent<Button>();
				return m_Button;
			}
		}

		public bool Interactable { get { return Button.interactable; } set { Button.interactable = value; } }
		public bool IsSelected { get { return EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject; } }

		public void EnableButton() { Interactable = true; }
		public void DisableButton() { Interactable = false; }

		public void SetLabelText(string text)
		{
			if (TextMeshProLabel != null) TextMeshProLabel.text = text;
			if (TextLabel != null) TextLabel.text = text;
		}

		public void ExecuteClick()
		{
			if (!Interactable) return;
			Button.onClick.Invoke();
			OnClick.Invoke(gameObject);
		}

		public void OnSelect(BaseEventData eventData) { OnSelected.Invoke(gameObject); }
		public void OnDeselect(BaseEventData eventData) { OnDeselected.Invoke(gameObject); }
	}

	/// <summary>Wraps the Unity Toggle on its object: its value changes are passed on to OnValueChanged.</summary>
	public class UIToggle : UIComponentBase<UIToggle>, ISelectHandler
	{
		public BoolEvent OnValueChanged = new BoolEvent();
		public UIToggleBehavior OnClick = new UIToggleBehavior();
		public UIToggleBehavior OnSelected = new UIToggleBehavior();

		Toggle m_Toggle;

		public Toggle Toggle
		{
			get
			{
				if (m_Toggle == null) m_Toggle = GetComponent<Toggle>() ?? gameObject.AddComponent<Toggle>();
				return m_Toggle;
			}
		}

		public bool IsOn { get { return Toggle.isOn; } set { Toggle.isOn = value; } }

		void OnEnable()
		{
			Toggle.onValueChanged.RemoveListener(ToggleValueChanged);
			Toggle.onValueChanged.AddListener(ToggleValueChanged);
		}

		void OnDisable() { if (m_Toggle != null) m_Toggle.onValueChanged.RemoveListener(ToggleValueChanged); }

		void ToggleValueChanged(bool isOn) { OnValueChanged.Invoke(isOn); }

		/// <summary>Runs the click behaviour for the current state (the Unity Toggle flips itself on click/submit).</summary>
		public void ExecuteClick()
		{
			if (!Toggle.interactable) return;
			OnClick.Invoke(gameObject, IsOn);
		}

		public void OnSelect(BaseEventData eventData) { OnSelected.Invoke(gameObject, IsOn); }
	}
}
