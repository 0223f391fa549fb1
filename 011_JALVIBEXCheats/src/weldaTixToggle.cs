/*
 * Mirrors a boolean cheat value on a Toggle and lets menu input flip it. Initialize stores a
 * getter and a setter callback. Update copies the getter's result into the Toggle every frame,
 * UpdateValue forwards a new state to the callback, and SendInputAction maps confirm, select and
 * deselect actions onto the Toggle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using JALVIBEX.UI;
using UnityEngine.EventSystems;
namespace JALVIBEX.Cheats
{
    public class weldaTixToggle : rentaTroControl
    {
        [SerializeField]
        private RectTransform m_RectTransform;
        [SerializeField]
        private Text m_Text;
        [SerializeField]
        private Toggle m_Toggle;
        private Func<bool> m_Variable;
        private Action<bool> m_Callback;
        public RectTransform RectTransform { get { return m_RectTransform; } }
        public Text Text { get { return m_Text; } }
        public Toggle Toggle { get { return m_Toggle; } }

        public void Initialize(Func<bool> a_Variable, Action<bool> a_Callback)
        {
            m_Variable = a_Variable;
            m_Callback = a_Callback;
        }

        public void UpdateValue(bool a_Value)
        {
            if (m_Callback != null)
                m_Callback(a_Value);
        }

        private void Update()
        {
            // Because this reasserts isOn every frame, a change made through the Toggle only lasts
            // if the getter's source changes before the next frame.
            if(m_Variable != null)
            {
                m_Toggle.isOn = m_Variable();
            }
        }

        public override void SendInputAction(UIInputAction a_Action)
        {
            switch (a_Action)
            {
                case UIInputAction.CONFIRM:
                    m_Toggle.isOn = !m_Toggle.isOn;
                    break;
                case UIInputAction.SELECT:
                    m_Toggle.Select();
                    break;
                case UIInputAction.DESELECT:
                    m_Toggle.OnDeselect((BaseEventData)null);
                    break;
            }
        }
    }
}
