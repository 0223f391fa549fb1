// Stand-in for UnityEngine.EventSystems: UIBehaviour, the EventSystem (current, selection with OnSelect/OnDeselect), event data, input modules.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { }

    /// <summary>Base of the UI components; lifecycle messages are protected virtuals as in Unity.</summary>
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public abstract partial class AbstractEventData
    {
    }

    public partial class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system argument is dropped here. Unity's BaseEventData keeps it and exposes
        /// that system's input module and selected object through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    /// <summary>Input as the UI reads it (no device: passes on to Input).</summary>
    public partial class BaseInput : UIBehaviour
    {
        public virtual IMECompositionMode imeCompositionMode
        {
            get { return Input.imeCompositionMode; }
            set { Input.imeCompositionMode = value; }
        }
    }

    public abstract partial class BaseInputModule : UIBehaviour
    {
        protected BaseInput m_InputOverride;
        private BaseInput m_DefaultInput;

        public BaseInput input
        {
            get
            {
                if (m_InputOverride != null) return m_InputOverride;
                if (m_DefaultInput == null)
                {
                    m_DefaultInput = GetComponent<BaseInput>();
                    if (m_DefaultInput == null) m_DefaultInput = gameObject.AddComponent<BaseInput>();
                }
                return m_DefaultInput;
            }
        }

        public abstract void Process();
    }

    public partial class StandaloneInputModule : BaseInputModule
    {
        // No device: nothing to process.
        public override void Process() { }
    }

    /// <summary>Keeps the selected object and sends OnDeselect/OnSelect to its handlers when the selection changes.</summary>
    public partial class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

        static EventSystem() { UnityEngine.StandIn.PlayerLoop.Resetting += () => m_EventSystems.Clear(); }

        public static EventSystem current
        {
            get { return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
            set
            {
                int index = m_EventSystems.IndexOf(value);
                // An EventSystem that is not in the list is ignored without a message. Unity logs
                // an error for it.
                if (index > 0) { m_EventSystems.RemoveAt(index); m_EventSystems.Insert(0, value); }
            }
        }

        [SerializeField] private GameObject m_FirstSelected;
        [SerializeField] private bool m_sendNavigationEvents = true;
        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private bool m_FirstSelectionDone;

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        public BaseInputModule currentInputModule
        {
            get
            {
                foreach (BaseInputModule module in GetComponents<BaseInputModule>())
                    if (module != null && module.isActiveAndEnabled) return module;
                return null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!m_EventSystems.Contains(this)) m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            // The input module selects the first selected object when it activates.
            if (!m_FirstSelectionDone && current == this)
            {
                m_FirstSelectionDone = true;
                if (m_CurrentSelected == null && m_FirstSelected != null) SetSelectedGameObject(m_FirstSelected);
            }
            BaseInputModule module = currentInputModule;
            // Every enabled EventSystem processes its module here, not only the current one.
            // Unity's Update returns early unless this system is current.
            if (module != null) module.Process();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }
            GameObject previous = m_CurrentSelected;
            if (previous != null)
                foreach (Component c in previous.GetComponents<Component>())
                    if (c is IDeselectHandler handler && IsLive(c)) handler.OnDeselect(pointer);
            m_CurrentSelected = selected;
            if (selected != null)
                foreach (Component c in selected.GetComponents<Component>())
                    if (c is ISelectHandler handler && IsLive(c)) handler.OnSelect(pointer);
            m_SelectionGuard = false;
        }

        // Events go only to active and enabled behaviours, as ExecuteEvents does.
        private static bool IsLive(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null ? c != null && c.gameObject.activeInHierarchy : b.isActiveAndEnabled;
        }
    }
}
