/*
 * A subtitles window that keeps timed entries. On each GUI pass it draws them inside its rect
 * without a GUI.Window frame, optionally behind one shared box, and then drops the expired
 * entries. The background mode and top or bottom stacking are set together. Margins given to
 * SetMargins reach only entries added afterwards, because each entry copies them when it is
 * created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALVIBEX.Console {
    public enum SubtitleBoxSetup : int {
        SUBTITLES_ONLY = 0,
        SUBTITLES_WITH_BACKGROUND,
        BACKGROUND_WINDOW_ONLY
    }

    public enum SubtitlePosition : int {
        BOTTOM = 0,
        TOP
    }

    public class jalvibexSubtitlesWindow : obmeTorWindow {
        public GUISkin SubtitlesSkin;

        private List<jalvibexSubstitleMessage> m_subtitles = new List<jalvibexSubstitleMessage>();
        /// <summary>
        /// Starts at SUBTITLES_ONLY, the enum's zero value.
        /// </summary>
        private SubtitleBoxSetup m_backgroundSetup;
        private float m_marginWidth = 2.0f;
        private float m_marginHeight = 2.0f;
        private SubtitlePosition m_subtitlePosition = SubtitlePosition.TOP;

        public jalvibexSubtitlesWindow(Rect a_subtitlesPosition, GUISkin a_guiSkin = null)
        {
            SubtitlesSkin = a_guiSkin;
            InitWindow();
            SetupCustomRect(a_subtitlesPosition);
        }

        public void SetGUISkin(GUISkin a_newSkin)
        {
            SubtitlesSkin = a_newSkin;
        }

        public void SetMargins(float a_width, float a_height)
        {
            m_marginWidth = a_width;
            m_marginHeight = a_height;
        }

        public void SetBackgroundDrawMethod(SubtitleBoxSetup a_subtitleBoxSetup, SubtitlePosition a_subtitlePosition)
        {
            m_backgroundSetup = a_subtitleBoxSetup;
            m_subtitlePosition = a_subtitlePosition;
        }

        protected override Rect DrawWindow(Rect a_windowRect)
        {
            // The manager reassigns its own skin before drawing each window, so this skin affects
            // only this window's drawing.
            GUI.skin = SubtitlesSkin;

            int numSubtitles = m_subtitles.Count;
            // The box covers the whole rect, and only while at least one subtitle is present.
            if (m_backgroundSetup == SubtitleBoxSetup.BACKGROUND_WINDOW_ONLY && numSubtitles > 0) {
                GUI.Box(a_windowRect, GUIContent.none);
            }

            for (int i = 0; i < numSubtitles; ++i) {
                m_subtitles[i].DrawSubtitle(a_windowRect, i, m_backgroundSetup, m_subtitlePosition);
            }

            // Expired entries' callbacks fire here, after the last time those entries are drawn.
            m_subtitles.RemoveAll(ExpiredSubtitles);

            // The rect is returned unchanged, so this window cannot be dragged.
            return a_windowRect;
        }

        private bool ExpiredSubtitles(jalvibexSubstitleMessage a_messageToCheck)
        {
            return a_messageToCheck.IsExpired;
        }

        public void AddSubtitle(string a_message, float a_duration, Action a_callback)
        {
            m_subtitles.Add(new jalvibexSubstitleMessage(this, a_message, a_duration, m_marginWidth, m_marginHeight, a_callback));
        }

        public void ClearAllSubtitles()
        {
            m_subtitles.Clear();
        }
    }
}
