/*
 * Defines a serializable subtitle description (text and duration, plus a callback that is not
 * marked for serialization) and the runtime entry that the subtitles window draws and expires.
 * Each entry records Time.time when it is built. Reading IsExpired once the duration has passed
 * runs the callback. Entries are stacked down from the top or up from the bottom of the window
 * rect according to their list position.
 */
using System;
using UnityEngine;

namespace JALVIBEX.Console {
    [Serializable]
    public class jalvibexSubtitleInfo {
        [SerializeField]
        private string m_message;
        [SerializeField]
        private float m_duration;

        public string Message { get { return m_message; } }
        public float Duration { get { return m_duration; } }

        public Action Callback { get; private set; }

        public jalvibexSubtitleInfo(string a_message, float a_duration, Action a_callback = null)
        {
            m_message = a_message;
            m_duration = a_duration;
            Callback = a_callback;
        }
    }

    class jalvibexSubstitleMessage {
        public string Message;
        public float Duration;
        float StartTime;

        jalvibexSubtitlesWindow m_subtitleWindowRef;
        Action m_callback;

        public float MarginWidth;
        public float MarginHeight;
        public float Spacing;

        /// <summary>
        /// Reading this property has side effects. Every read that finds the entry expired invokes
        /// the callback, so it should be read only when the entry is about to be removed.
        /// </summary>
        public bool IsExpired {
            get {
                if (Time.time - StartTime > Duration) {
                    if (m_callback != null) {
                        m_callback();
                    }
                    return true;
                }
                return false;
            }
        }

        public jalvibexSubstitleMessage(jalvibexSubtitlesWindow a_window, string a_message, float a_duration, float a_marginWidth, float a_marginHeight, Action a_callback)
        {
            m_subtitleWindowRef = a_window;
            Message = a_message;
            Duration = a_duration;
            MarginWidth = a_marginWidth;
            MarginHeight = a_marginHeight;
            m_callback = a_callback;

            StartTime = Time.time;
        }

        public void DrawSubtitle(Rect a_rect, int a_position, SubtitleBoxSetup a_subtitleBoxSetup, SubtitlePosition a_subtitlePosition)
        {
            // Each slot's height is the wrapped text height plus a margin. The skin's margin is
            // used when it is non-zero; otherwise MarginHeight is used.
            float assetHeight = GUI.skin.label.CalcHeight(new GUIContent(Message), a_rect.width);
            Vector2 messagePosition = Vector2.zero;

            switch (a_subtitlePosition) {
                case SubtitlePosition.TOP:
                    // need to draw from top
                    assetHeight += GUI.skin.label.margin.top != 0 ? GUI.skin.label.margin.top : MarginHeight;
                    // Top stacking: y is rect.y plus index times slot height. For example, rect y
                    // 720, slot 22 and index 2 give y 764.
                    messagePosition.Set(a_rect.position.x + (GUI.skin.label.margin.left != 0 ? GUI.skin.label.margin.left : MarginWidth),
                        a_rect.position.y + (a_position * assetHeight));
                    break;
                case SubtitlePosition.BOTTOM:
                    // need to draw from bottom
                    assetHeight += GUI.skin.box.margin.top != 0 ? GUI.skin.box.margin.top : MarginHeight;
                    // Bottom stacking takes its margins from the box style. For example, rect y
                    // 720, height 270, slot 22 and index 0 give y 968, so index 0 sits lowest.
                    messagePosition.Set(a_rect.position.x + (GUI.skin.box.margin.left != 0 ? GUI.skin.box.margin.left : MarginWidth),
                        a_rect.position.y + a_rect.height - ((a_position + 1) * assetHeight));
                    break;
            }

            Rect subtitleRectangle = new Rect(messagePosition.x, messagePosition.y, a_rect.width, assetHeight);
            switch (a_subtitleBoxSetup) {
                // In background-window mode a plain label is drawn, because the window itself
                // draws the single shared box.
                case SubtitleBoxSetup.SUBTITLES_ONLY: //subtitles only
                case SubtitleBoxSetup.BACKGROUND_WINDOW_ONLY: // window only
                    GUI.Label(subtitleRectangle, Message);
                    break;
                case SubtitleBoxSetup.SUBTITLES_WITH_BACKGROUND: // subtitles and background
                    GUI.Box(subtitleRectangle, Message);
                    break;
            }
        }
    }
}
