/*
 * A static facade over one subtitles window, created lazily by GetSubtitleWindow with the default
 * rect. Every setter therefore creates the window if it does not exist yet. Delete shuts the
 * window down and forgets it, so the next call builds a fresh window with default settings and an
 * empty list.
 */
using System;
using UnityEngine;

namespace JALVIBEX.Console {
    public class jalvibexSubtitles {
        private static jalvibexSubtitlesWindow m_subtitleWindow;
        private static Rect m_rect;

        private static jalvibexSubtitlesWindow GetSubtitleWindow()
        {
            if (m_subtitleWindow == null) {
                // On a 1920×1080 screen the default rect is x 480, y 720, size 960×270.
                ResetWindowRect();
                m_subtitleWindow = new jalvibexSubtitlesWindow(m_rect);
            }
            return m_subtitleWindow;
        }

        public static void Delete()
        {
            if (m_subtitleWindow != null) {
                m_subtitleWindow.ShutDown();
                m_subtitleWindow = null;
            }
        }

        public static void SetCustomRect(Rect a_customRect)
        {
            GetSubtitleWindow().SetupCustomRect(a_customRect);
        }

        public static void SetBackgroundDrawMethod(SubtitleBoxSetup a_setupToUse, SubtitlePosition a_subtitlePosition = SubtitlePosition.TOP)
        {
            GetSubtitleWindow().SetBackgroundDrawMethod(a_setupToUse, a_subtitlePosition);
        }

        public static void SetGUISkin(GUISkin a_skin)
        {
            GetSubtitleWindow().SetGUISkin(a_skin);
        }

        /// <summary>
        /// This only changes the stored rect used at the next creation. An existing window keeps
        /// its current rect.
        /// </summary>
        public static void ResetWindowRect()
        {
            m_rect = new Rect(Screen.width / 4.0f, Screen.height / 3.0f * 2.0f, Screen.width / 2.0f, Screen.height / 4.0f);
        }

        public static void ShowSubtitle(jalvibexSubtitleInfo a_subtitleInfo)
        {
            ShowSubtitle(a_subtitleInfo.Message, a_subtitleInfo.Duration, a_subtitleInfo.Callback);
        }

        /// <summary>
        /// The duration is in seconds of Time.time.
        /// </summary>
        public static void ShowSubtitle(string a_subtitle, float a_duration = 3.0f, Action a_callback = null)
        {
            GetSubtitleWindow().AddSubtitle(a_subtitle, a_duration, a_callback);
        }

        public static void ClearAllSubtitles()
        {
            GetSubtitleWindow().ClearAllSubtitles();
        }
    }
}
