/*
 * Collects timed messages and stacks them vertically in a GUI.Window, and draws nothing at all
 * while the list is empty. On each pass every message is placed directly below the previous one,
 * and messages whose duration has passed are then removed. A negative duration keeps a message
 * until the window is discarded.
 */
using UnityEngine;

namespace JALVIBEX.Console {
    public class jalvibexLogWindow : obmeTorWindow {
        private string m_windowTitle;
        private Rect m_windowRect;
        private Rect m_currentRect;
        private float m_margin = 20.0f;
        private System.Collections.Generic.List<LogMessage> m_messagesToDisplay = new System.Collections.Generic.List<LogMessage>();
        private float m_fontHeight = 20.0f;

        public jalvibexLogWindow(string a_logWindowName, ConsolePosition a_position)
        {
            m_windowTitle = a_logWindowName;
            WindowPosition = a_position;
            this.InitWindow();
        }

        public void Print(string a_message, float a_duration, FontStyle a_fontStyle = FontStyle.Normal)
        {
            LogMessage newMessage = new LogMessage(a_message, a_duration, a_fontStyle);
            m_messagesToDisplay.Add(newMessage);
        }

        protected override Rect DrawWindow(Rect a_windowRect)
        {
            // draw window only if there are messages to display
            if (m_messagesToDisplay.Count > 0) {
                // The rect is stored so the contents callback can use its width for wrapping.
                m_windowRect = a_windowRect;
                return GUI.Window(WindowID, a_windowRect, DrawWindowContents, m_windowTitle);
            }
            // While hidden, the rect is returned unchanged, so the stored position survives.
            return a_windowRect;
        }

        private void DrawWindowContents(int a_windowID)
        {
            int numMessages = m_messagesToDisplay.Count;
            GUIStyle newStyle = GUI.skin.GetStyle("Label");

            // A zero-height seed at the margin makes the first message start at y equal to the
            // margin.
            m_currentRect = new Rect(m_margin, m_margin, 0, 0);

            for (int i = 0; i < numMessages; ++i) {
                m_currentRect = m_messagesToDisplay[i].DrawMessage(m_windowRect, m_margin, m_fontHeight, m_currentRect, newStyle);
            }
            // Expiry is checked after drawing, so an expired message is still shown during this
            // pass.
            m_messagesToDisplay.RemoveAll(RemoveExpiredMessages);
            GUI.DragWindow();
        }

        private bool RemoveExpiredMessages(LogMessage a_message)
        {
            return a_message.IsExpired;
        }
    }

    class LogMessage {
        private string m_message;
        private float m_messageDuration;
        private float m_created;
        private FontStyle m_fontStyle;

        public string Message { get { return m_message; } }
        public float MessageDuration { get { return m_messageDuration; } }

        public LogMessage(string a_message, float a_duration, FontStyle a_fontStyle)
        {
            m_message = a_message;
            m_messageDuration = a_duration;
            m_fontStyle = a_fontStyle;
            m_created = Time.time;
        }

        public bool IsExpired {
            get {
                // A duration of zero expires as soon as Time.time has advanced past the creation
                // time.
                if (m_messageDuration < 0.0f) {
                    return false;
                }
                if ((Time.time - m_created) > m_messageDuration) {
                    return true;
                }
                return false;
            }
        }

        public Rect DrawMessage(Rect a_windowRect, float a_margin, float a_fontHeight, Rect a_prevRect, GUIStyle a_style)
        {
            // The rect starts at the previous rect's bottom, and its height comes from the wrapped
            // label height. For example, with margin 20 and a previous message at y 20 with height
            // 18, the next message starts at y 38.
            Rect currentMessageRect = new Rect(a_margin, a_prevRect.position.y + a_prevRect.height, a_windowRect.width - a_margin, GUI.skin.label.CalcHeight(new GUIContent(m_message), a_windowRect.width - a_margin));
            a_style.fontStyle = m_fontStyle;
            GUI.Label(currentMessageRect, m_message, a_style);
            return currentMessageRect;
        }
    }
}
