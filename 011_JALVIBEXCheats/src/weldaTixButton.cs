using JALVIBEX.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALVIBEX.Cheats
{
    /// <summary>
    /// Navigable button control. It also serves as the tab header button in weldaTixCanvas.
    /// </summary>
    public class weldaTixButton : rentaTroControl
    {
        #region Variables

        [SerializeField]
        private RectTransform m_RectTransform = null;

        [SerializeField]
        private Button m_Button = null;

        [SerializeField]
        private Text m_Text = null;

        /// <summary>
        /// Button's RectTransform
        /// </summary>
        public RectTransform RectTransform
        {
            get { return m_RectTransform; }
        }

        /// <summary>
        /// Button's Unity Button
        /// </summary>
        public Button Button
        {
            get { return m_Button; }
        }

        /// <summary>
        /// Button's Text component
        /// </summary>
        public Text Text
        {
            get { return m_Text; }
        }

        #endregion

        #region Public

            /// <summary>
            /// CONFIRM clicks and SELECT/DESELECT move focus; every other action is ignored.
            /// </summary>
            public override void SendInputAction(UIInputAction a_Action)
        {
            switch(a_Action)
            {
                case UIInputAction.CONFIRM:
                    // Calls the listeners directly, so a controller press needs no pointer or
                    // EventSystem focus.
                    m_Button.onClick.Invoke();
                    break;
                case UIInputAction.SELECT:
                    m_Button.Select();
                    break;
                case UIInputAction.DESELECT:
                    // No event data exists for a controller deselect, so null is passed to clear
                    // the button's selected state.
                    m_Button.OnDeselect(null);
                    break;
            }
        }

        #endregion
    }
}
