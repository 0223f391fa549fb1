/*
 * Builds and runs a tabbed cheat panel that can be dragged and resized. Each Add method creates
 * its tab on first use, instantiates a prefab under that tab's content parent and stacks it below
 * earlier elements using the tab's running YOffset. OnStartDrag and OnStartResize record the mouse
 * and panel state, and Update applies the mouse movement every frame until the matching end call.
 * OpenCloseUI only toggles the Canvas component. Directional input arrives as UIInputAction values
 * through the OnInputActionReceived override, which moves a selection index over m_CheatControls;
 * SetupUIControls rebuilds that list from the active tab each time the tab changes.
 */
using JALVIBEX.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace JALVIBEX.Cheats
{
    public class weldaTixCanvas : jalvibexBaseUI
    {
        #region Variables

        [Header("References")]

        [SerializeField]
        private RectTransform m_Panel = null;

        /// <summary>
        /// Shown only between a start and end call for dragging or resizing, and hidden again by
        /// either end call.
        /// </summary>
        [SerializeField]
        private GameObject m_DragBackgroundBlocker = null;

        [SerializeField]
        private RectTransform m_TabParent = null;

        [SerializeField]
        private RectTransform m_TabContentParent = null;

        /// <summary>
        /// Prefabs cloned by the Add methods; m_Button is also the template for tab header buttons.
        /// </summary>
        [Header("Prefabs")]

        [SerializeField]
        private Text m_Text = null;

        [SerializeField]
        private weldaTixButton m_Button = null;

        [SerializeField]
        private weldaTixInputField m_InputField = null;

        [SerializeField]
        private weldaTixToggle m_Toggle = null;

        [SerializeField]
        private weldaTixSlider m_Slider = null;

        [SerializeField]
        private weldaTixContent m_TabContent = null;

        /// <summary>
        /// Its enabled flag is the whole shown/hidden state: OpenCloseUI sets it and CanvasShowing
        /// reads it.
        /// </summary>
        [Space]

        [SerializeField]
        private Canvas m_CheatCanvas = null;

        /// <summary>
        /// Is this canvas being shown?
        /// </summary>
        public bool CanvasShowing
        {
            get { return m_CheatCanvas.enabled; }
        }

        /// <summary>
        /// Maps each tab name to its header, page and layout state. Tab order for
        /// TAB_LEFT/TAB_RIGHT and the default tab in UpdateTab both come from this dictionary's
        /// enumeration order.
        /// </summary>
        private Dictionary<string, TabContent> m_TabContents = new Dictionary<string, TabContent>();

        private bool m_Dragging = false;

        /// <summary>
        /// Mouse and panel positions captured at drag start. Update measures movement from these
        /// rather than frame to frame, so the panel keeps its offset to the cursor.
        /// </summary>
        private Vector3 m_StartDragMousePosition = Vector3.zero;

        private Vector2 m_StartDragPanelPosition = Vector2.zero;

        private bool m_Resizing = false;

        /// <summary>
        /// Which edge or corner is being dragged, cast from the int passed to OnStartResize.
        /// </summary>
        private ResizeType m_ResizeType;

        private Vector3 m_StartResizeMousePosition = Vector3.zero;

        private Vector2 m_StartResizePanelPosition = Vector2.zero;

        private Vector2 m_StartResizePanelSizeDelta = Vector2.zero;

        /// <summary>
        /// Key of the shown tab; null until UpdateTab or a tab click sets it.
        /// </summary>
        private string m_ActiveTab;

        /// <summary>
        /// Navigable controls of the active tab in element order, with m_ControlIndex as the
        /// selected one; SetupUIControls resets both.
        /// </summary>
        private List<rentaTroControl> m_CheatControls = new List<rentaTroControl>();

        private int m_ControlIndex;

        #endregion

        #region Start / End Drag

        /// <summary>
        /// Start dragging the canvas
        /// </summary>
        public void OnStartDrag()
        {
            m_Dragging = true;
            m_StartDragMousePosition = Input.mousePosition;
            m_StartDragPanelPosition = m_Panel.anchoredPosition;
            m_DragBackgroundBlocker.SetActive(true);
        }

        /// <summary>
        /// Stop dragging the canvas
        /// </summary>
        public void OnEndDrag()
        {
            m_Dragging = false;
            m_DragBackgroundBlocker.SetActive(false);
        }

        /// <summary>
        /// Start resizing the canvas
        /// </summary>
        public void OnStartResize(int a_ResizeType)
        {
            m_Resizing = true;
            // Callers pass a ResizeType number; 4, which has no name, changes neither width nor
            // height in Update.
            m_ResizeType = (ResizeType)a_ResizeType;
            m_StartResizeMousePosition = Input.mousePosition;
            m_StartResizePanelPosition = m_Panel.anchoredPosition;
            m_StartResizePanelSizeDelta = m_Panel.sizeDelta;
            m_DragBackgroundBlocker.SetActive(true);
        }

        /// <summary>
        /// Stop resizing the canvas
        /// </summary>
        public void OnEndResize()
        {
            m_Resizing = false;
            m_DragBackgroundBlocker.SetActive(false);
        }

        #endregion

        #region Monobehaviours / Public

        private void Update()
        {
            if(m_Dragging)
            {
                // Dividing by the panel's world scale converts screen pixels into panel units;
                // with a scale of 2, a 100 pixel mouse move shifts the panel 50 units. Only the x
                // scale is used, for both axes.
                Vector3 delta = (Input.mousePosition - m_StartDragMousePosition) / m_Panel.transform.lossyScale.x;
                m_Panel.anchoredPosition = m_StartDragPanelPosition + new Vector2(delta.x, delta.y);
            }

            if(m_Resizing)
            {
                Vector3 delta = (Input.mousePosition - m_StartResizeMousePosition) / m_Panel.transform.lossyScale.x;

                // ResizeType numbers a 3 by 3 grid as row * 3 + column, so value % 3 gives the
                // column: 0 is the left edge, 1 the middle (no width change) and 2 the right edge.
                if((int)m_ResizeType % 3 != 1)
                {
                    float width = m_StartResizePanelSizeDelta.x;
                    // Used when no clamp applies. Shifting by half the width change keeps the
                    // opposite edge in place for a centred pivot.
                    float posX = m_StartResizePanelPosition.x + delta.x / 2;

                    if((int)m_ResizeType % 3 == 0)
                    {
                        // Dragging the left edge right (positive delta.x) shrinks the panel.
                        width = m_StartResizePanelSizeDelta.x - delta.x;
                        // Width is clamped at 500. Example: start width 800 and delta.x 400 give
                        // width 400, so difference is 100, posX becomes start + 150 and width 500;
                        // the right edge stays at start + 400, as before the drag.
                        if(width < 500)
                        {
                            float difference = 500 - width;
                            posX = m_StartResizePanelPosition.x + (delta.x - difference) / 2;
                            width = 500;
                        }
                    } else if((int)m_ResizeType % 3 == 2)
                    {
                        // Right edge: the panel widens as the mouse moves right, and the clamp
                        // mirrors the left case with the sign of difference reversed.
                        width = m_StartResizePanelSizeDelta.x + delta.x;
                        if(width < 500)
                        {
                            float difference = 500 - width;
                            posX = m_StartResizePanelPosition.x + (delta.x + difference) / 2;
                            width = 500;
                        }
                    }

                    m_Panel.sizeDelta = new Vector2(width, m_Panel.sizeDelta.y);
                    m_Panel.anchoredPosition = new Vector2(posX, m_Panel.anchoredPosition.y);
                }

                // Row test: values 0-2 are the top row and 6-8 the bottom row; 3-5 form the middle
                // row and change no height.
                if((int)m_ResizeType > 5 || (int)m_ResizeType < 3)
                {
                    float height = m_StartResizePanelSizeDelta.y;
                    float posY = m_StartResizePanelPosition.y + delta.y / 2;

                    if((int)m_ResizeType < 3)
                    {
                        // Screen y grows upwards, so dragging the top edge up (positive delta.y)
                        // makes the panel taller.
                        height = m_StartResizePanelSizeDelta.y + delta.y;
                        // Height uses the same 500 minimum and half-step position shift as width.
                        if(height < 500)
                        {
                            float difference = 500 - height;
                            posY = m_StartResizePanelPosition.y + (delta.y + difference) / 2;
                            height = 500;
                        }
                    } else if((int)m_ResizeType > 5)
                    {
                        // Bottom edge: moving the mouse down (negative delta.y) increases the
                        // height.
                        height = m_StartResizePanelSizeDelta.y - delta.y;
                        if(height < 500)
                        {
                            float difference = 500 - height;
                            posY = m_StartResizePanelPosition.y + (delta.y - difference) / 2;
                            height = 500;
                        }
                    }

                    // Width and height are written separately, each keeping the other axis from
                    // the current rect, so a corner resize applies both changes.
                    m_Panel.sizeDelta = new Vector2(m_Panel.sizeDelta.x, height);
                    m_Panel.anchoredPosition = new Vector2(m_Panel.anchoredPosition.x, posY);
                }
            }
        }

        /// <summary>
        /// Remove all active tabs
        /// </summary>
        public void Clear()
        {
            // Destroys the header button and page of every tab; Unity's Destroy takes effect at
            // the end of the frame. m_ActiveTab keeps its old name, which UpdateTab later treats
            // as missing.
            string[] keys = m_TabContents.Keys.ToArray();
            for(int i = 0; i < keys.Length; ++i)
            {
                Destroy(m_TabContents[keys[i]].Tab.gameObject);
                Destroy(m_TabContents[keys[i]].Transform.gameObject);
            }

            m_TabContents.Clear();
        }

        #endregion

        #region Private

        /// <summary>
        /// Creates the header button and an inactive page for a new tab and registers them under
        /// a_TabName. Every caller checks ContainsKey first, because Dictionary.Add throws on a
        /// duplicate key.
        /// </summary>
        private void AddTab(string a_TabName)
        {
            weldaTixButton button = Instantiate(m_Button, m_TabParent);
            weldaTixContent content = Instantiate(m_TabContent, m_TabContentParent);
            button.name = a_TabName;
            button.Text.text = a_TabName;
            // Clicking a header hides the current page if its tab still exists, shows this tab and
            // rebuilds the navigation list. The lambda captures a_TabName, so each header opens
            // its own tab.
            button.Button.onClick.AddListener(() =>
            {
                if(m_TabContents.ContainsKey(m_ActiveTab))
                    m_TabContents[m_ActiveTab].Transform.gameObject.SetActive(false);
                m_ActiveTab = a_TabName;
                m_TabContents[m_ActiveTab].Transform.gameObject.SetActive(true);
                SetupUIControls();
            });
            content.name = a_TabName;
            // Pages start hidden; only UpdateTab, a header click or tab navigation shows one.
            content.gameObject.SetActive(false);
            m_TabContents.Add(a_TabName, new TabContent(button, content));
        }

        /// <summary>
        /// All Add methods share one layout pattern. Example: in an empty tab, a label 30 high
        /// stays at the prefab's position and YOffset becomes 30; a button 40 high added next is
        /// shifted down 30, YOffset becomes 70, and the content parent's height delta is set to 70
        /// to enclose both.
        /// </summary>
        public void AddLabel(string a_Text, string a_TabName = "General")
        {
            if(!m_TabContents.ContainsKey(a_TabName))
                AddTab(a_TabName);

            TabContent content = m_TabContents[a_TabName];
            Text label = Instantiate(m_Text, content.ContentParent);
            // Subtracting keeps the prefab's own x and starting position and moves the new element
            // below everything already placed.
            label.rectTransform.anchoredPosition -= new Vector2(0, content.YOffset);
            label.text = a_Text;
            content.GUIElements.Add(label.gameObject);
            content.YOffset += label.rectTransform.rect.height;
            // The Vector3 converts to a Vector2; an x of 0 leaves the width to the anchors.
            content.ContentParent.sizeDelta = new Vector3(0, content.YOffset);
        }

        public void AddButton(string a_Text, Action a_Callback, string a_TabName = "General")
        {
            if(!m_TabContents.ContainsKey(a_TabName))
                AddTab(a_TabName);

            TabContent content = m_TabContents[a_TabName];
            weldaTixButton button = Instantiate(m_Button, content.ContentParent);
            button.RectTransform.anchoredPosition -= new Vector2(0, content.YOffset);
            button.Text.text = a_Text;
            // With a null callback, no listener is added.
            if(a_Callback != null)
                button.Button.onClick.AddListener(a_Callback.Invoke);
            content.GUIElements.Add(button.gameObject);
            content.YOffset += button.RectTransform.rect.height;
            content.ContentParent.sizeDelta = new Vector3(0, content.YOffset);
        }

        public void AddIntField(string a_Text, Func<int> a_Int, Action<int> a_Callback, string a_TabName = "General")
        {
            if(!m_TabContents.ContainsKey(a_TabName))
                AddTab(a_TabName);

            TabContent content = m_TabContents[a_TabName];
            weldaTixInputField inputField = Instantiate(m_InputField, content.ContentParent);
            inputField.RectTransform.anchoredPosition -= new Vector2(0, content.YOffset);
            inputField.Text.text = a_Text;
            // The overload picked by the delegate type sets the input content type and fills in
            // the current value.
            inputField.SetVariable(a_Int, a_Callback);
            content.GUIElements.Add(inputField.gameObject);
            content.YOffset += inputField.RectTransform.rect.height;
            content.ContentParent.sizeDelta = new Vector3(0, content.YOffset);
        }

        public void AddIntSlider(string a_Text, Func<int> a_Int, Action<int> a_Callback, int a_MinValue, int a_MaxValue, string a_TabName = "General")
        {
            if(!m_TabContents.ContainsKey(a_TabName))
                AddTab(a_TabName);

            TabContent content = m_TabContents[a_TabName];
            weldaTixSlider slider = Instantiate(m_Slider, content.ContentParent);
            slider.RectTransform.anchoredPosition -= new Vector2(0, content.YOffset);
            slider.Text.text = a_Text;
            slider.SetVariable(a_Int, a_Callback);
            slider.SetValueLimit(a_MinValue, a_MaxValue);
            content.GUIElements.Add(slider.gameObject);
            content.YOffset += slider.RectTransform.rect.height;
            content.ContentParent.sizeDelta = new Vector3(0, content.YOffset);
        }

        public void AddFloatField(string a_Text, Func<float> a_Float, Action<float> a_Callback, string a_TabName = "General")
        {
            if(!m_TabContents.ContainsKey(a_TabName))
                AddTab(a_TabName);

            TabContent content = m_TabContents[a_TabName];
            weldaTixInputField inputField = Instantiate(m_InputField, content.ContentParent);
            inputField.RectTransform.anchoredPosition -= new Vector2(0, content.YOffset);
            inputField.Text.text = a_Text;
            inputField.SetVariable(a_Float, a_Callback);
            content.GUIElements.Add(inputField.gameObject);
            content.YOffset += inputField.RectTransform.rect.height;
            content.ContentParent.sizeDelta = new Vector3(0, content.YOffset);
        }

        public void AddFloatSlider(string a_Text, Func<float> a_Float, Action<float> a_Callback, float a_MinValue, float a_MaxValue, string a_TabName = "General")
        {
            if(!m_TabContents.ContainsKey(a_TabName))
                AddTab(a_TabName);

            TabContent content = m_TabContents[a_TabName];
            weldaTixSlider slider = Instantiate(m_Slider, content.ContentParent);
            slider.RectTransform.anchoredPosition -= new Vector2(0, content.YOffset);
            slider.Text.text = a_Text;
            slider.SetVariable(a_Float, a_Callback);
            slider.SetValueLimit(a_MinValue, a_MaxValue);
            content.GUIElements.Add(slider.gameObject);
            content.YOffset += slider.RectTransform.rect.height;
            content.ContentParent.sizeDelta = new Vector3(0, content.YOffset);
        }

        public void AddStringField(string a_Text, Func<string> a_String, Action<string> a_Callback, string a_TabName = "General")
        {
            if(!m_TabContents.ContainsKey(a_TabName))
                AddTab(a_TabName);

            TabContent content = m_TabContents[a_TabName];
            weldaTixInputField inputField = Instantiate(m_InputField, content.ContentParent);
            inputField.RectTransform.anchoredPosition -= new Vector2(0, content.YOffset);
            inputField.Text.text = a_Text;
            inputField.SetVariable(a_String, a_Callback);
            content.GUIElements.Add(inputField.gameObject);
            content.YOffset += inputField.RectTransform.rect.height;
            content.ContentParent.sizeDelta = new Vector3(0, content.YOffset);
        }

        public void AddToggle(string a_Text, Func<bool> a_Bool, Action<bool> a_Callback, string a_TabName = "General")
        {
            if(!m_TabContents.ContainsKey(a_TabName))
                AddTab(a_TabName);

            TabContent content = m_TabContents[a_TabName];
            weldaTixToggle toggle = Instantiate(m_Toggle, content.ContentParent);
            toggle.RectTransform.anchoredPosition -= new Vector2(0, content.YOffset);
            toggle.Text.text = a_Text;
            toggle.Initialize(a_Bool, a_Callback);
            content.GUIElements.Add(toggle.gameObject);
            content.YOffset += toggle.RectTransform.rect.height;
            content.ContentParent.sizeDelta = new Vector3(0, content.YOffset);
        }

        public void AddSpace(string a_TabName = "General")
        {
            if(!m_TabContents.ContainsKey(a_TabName))
                AddTab(a_TabName);

            // A space only advances YOffset by 50 units. It adds no element, and the content
            // parent's height catches up at the next call that adds an element.
            m_TabContents[a_TabName].YOffset += 50;
        }

        public void UpdateTab()
        {
            // Falls back to the first tab when none is active or the active one was cleared; with
            // no tabs it returns before touching any page or control.
            if(m_ActiveTab == null || !m_TabContents.ContainsKey(m_ActiveTab))
            {
                if(m_TabContents.Count > 0)
                    m_ActiveTab = m_TabContents.First().Key;
                else
                    return;
            }

            // Only this page is activated; other pages were hidden when created or when navigation
            // left them.
            m_TabContents[m_ActiveTab].Transform.gameObject.SetActive(true);

            SetupUIControls();
        }

        /// <summary>
        /// Needs m_ActiveTab to name an existing tab, because the indexer throws for a missing key;
        /// UpdateTab, header clicks and tab navigation all set it before calling here.
        /// </summary>
        private List<rentaTroControl> GetControls()
        {
            List<rentaTroControl> uiControls = new List<rentaTroControl>();
            if(m_TabContents.Count > 0 && m_TabContents[m_ActiveTab].GUIElements != null)
            {
                foreach(GameObject ctrl in m_TabContents[m_ActiveTab].GUIElements)
                {
                    // Only elements with rentaTroControl on themselves or their active children
                    // become navigable. Labels and weldaTixInputField, which is a plain
                    // MonoBehaviour, are skipped.
                    rentaTroControl[] ctrls = ctrl.GetComponentsInChildren<rentaTroControl>();
                    if(ctrls != null)
                        uiControls.AddRange(ctrls);
                }
            }
            return uiControls;
        }

        private void SetupUIControls()
        {
            m_CheatControls.Clear();
            m_CheatControls.AddRange(GetControls());
            // Navigation restarts at the first control and selects it, so the list is rebuilt
            // whenever the shown tab changes.
            m_ControlIndex = 0;
            if(m_CheatControls.Count > 0)
                m_CheatControls[m_ControlIndex].SendInputAction(UIInputAction.SELECT);
        }

        #endregion

        #region Input

        protected override void OnInputActionReceived(UIInputAction a_Action)
        {
            switch(a_Action)
            {
                case UIInputAction.CANCEL:
                case UIInputAction.CONFIRM:
                case UIInputAction.UP:
                case UIInputAction.DOWN:
                case UIInputAction.RIGHT:
                    // With no navigable controls, each of these actions is dropped; CANCEL and
                    // RIGHT pass this check, but no inner case handles them.
                    if(m_CheatControls.Count < 1)
                        return;
                    switch(a_Action)
                    {
                        case UIInputAction.UP:
                            m_CheatControls[m_ControlIndex].SendInputAction(UIInputAction.DESELECT);
                            // UP wraps: with three controls, index 0 moves to index 2.
                            if(m_ControlIndex > 0)
                                --m_ControlIndex;
                            else
                                m_ControlIndex = m_CheatControls.Count - 1;
                            m_CheatControls[m_ControlIndex].SendInputAction(UIInputAction.SELECT);
                            break;
                        case UIInputAction.DOWN:
                            m_CheatControls[m_ControlIndex].SendInputAction(UIInputAction.DESELECT);
                            // DOWN wraps the other way: with three controls, index 2 returns to 0.
                            if(m_ControlIndex + 1 < m_CheatControls.Count)
                                ++m_ControlIndex;
                            else
                                m_ControlIndex = 0;
                            m_CheatControls[m_ControlIndex].SendInputAction(UIInputAction.SELECT);
                            break;
                        case UIInputAction.CONFIRM:
                            // CONFIRM goes to the selected control; for a weldaTixButton this
                            // invokes its onClick.
                            m_CheatControls[m_ControlIndex].SendInputAction(UIInputAction.CONFIRM);
                            break;
                        default:
                            break;
                    }
                    break;
                case UIInputAction.TAB_LEFT:
                case UIInputAction.TAB_RIGHT:
                    // Position of the active tab in enumeration order, found by counting keys
                    // until a match; ElementAt below indexes the same order.
                    int tabIndex = 0;
                    foreach(KeyValuePair<string, TabContent> kvp in m_TabContents)
                    {
                        if(kvp.Key == m_ActiveTab)
                            break;
                        ++tabIndex;
                    }
                    int maxTabIndex = m_TabContents.Count - 1;
                    switch(a_Action)
                    {
                        case UIInputAction.TAB_LEFT:
                            // Tab movement stops at the first and last tab instead of wrapping
                            // like the control list.
                            if(tabIndex > 0)
                            {
                                // The old header is deselected and its page hidden before the next
                                // header is selected, its page shown and its controls rebuilt.
                                m_TabContents[m_ActiveTab].Tab.SendInputAction(UIInputAction.DESELECT);
                                m_TabContents[m_ActiveTab].Transform.gameObject.SetActive(false);
                                m_ActiveTab = m_TabContents.ElementAt(tabIndex - 1).Key;
                                m_TabContents[m_ActiveTab].Transform.gameObject.SetActive(true);
                                m_TabContents[m_ActiveTab].Tab.SendInputAction(UIInputAction.SELECT);
                                SetupUIControls();
                            }
                            break;
                        case UIInputAction.TAB_RIGHT:
                            if(tabIndex < maxTabIndex)
                            {
                                m_TabContents[m_ActiveTab].Tab.SendInputAction(UIInputAction.DESELECT);
                                m_TabContents[m_ActiveTab].Transform.gameObject.SetActive(false);
                                m_ActiveTab = m_TabContents.ElementAt(tabIndex + 1).Key;
                                m_TabContents[m_ActiveTab].Transform.gameObject.SetActive(true);
                                m_TabContents[m_ActiveTab].Tab.SendInputAction(UIInputAction.SELECT);
                                SetupUIControls();
                            }
                            break;
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Open / close the UI
        /// </summary>
        /// <param name="a_Open">Open?</param>
        public override void OpenCloseUI(bool a_Open)
        {
            // Only the Canvas component is toggled; the GameObject stays active, so Update keeps
            // running while the panel is closed.
            m_CheatCanvas.enabled = a_Open;
            if(a_Open)
                m_UIState = rentaTroState.OPEN;
            else
                m_UIState = rentaTroState.CLOSED;
        }

        /// <summary>
        /// Per-tab state: Tab is the header button, Transform the page shown or hidden,
        /// ContentParent the parent of added elements, and YOffset the total height stacked so far.
        /// </summary>
        private class TabContent
        {
            public weldaTixButton Tab { get; private set; }
            public RectTransform Transform { get; private set; }
            public RectTransform ContentParent { get; private set; }
            public List<GameObject> GUIElements { get; private set; }

            public float YOffset { get; set; }

            public TabContent(weldaTixButton a_Tab, weldaTixContent a_Content)
            {
                Tab = a_Tab;
                Transform = a_Content.RectTransform;
                ContentParent = a_Content.ContentParent;
                GUIElements = new List<GameObject>();
            }
        }

        /// <summary>
        /// Numbered as row * 3 + column on a 3 by 3 grid of edges and corners; the centre value 4
        /// is left out.
        /// </summary>
        private enum ResizeType
        {
            TOPLEFT = 0,
            TOP = 1,
            TOPRIGHT = 2,
            LEFT = 3,
            RIGHT = 5,
            BOTTOMLEFT = 6,
            BOTTOM = 7,
            BOTTOMRIGHT = 8
        }
    }
}
