/*
 * A MonoBehaviour that holds the registered windows and draws each one in OnGUI, in registration
 * order, with the skin loaded from Resources. Window ids come from a counter that only increases,
 * so the first id is 1 and ids are never reused after removal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALVIBEX.Console {
    public class obmeTorManager : MonoBehaviourSingletonPersistent<obmeTorManager> {
        private List<obmeTorWindow> m_consoleWindows = new List<obmeTorWindow>();
        private GUISkin m_foundGUISkin;
        private int m_lastWindowId = 0;

        private void Awake()
        {
            // The base class's Awake must run before the object is renamed and hidden.
            base.Awake();
            gameObject.name = "JALVIBEX Console";
            gameObject.hideFlags = HideFlags.HideInHierarchy;
            m_foundGUISkin = Resources.Load<GUISkin>("obmeTorSkin");
        }

        private void OnGUI()
        {
            int windowCount = m_consoleWindows.Count;
            for (int i = 0; i < windowCount; ++i) {
                // The skin is reset for every window because a window such as the subtitles window
                // replaces GUI.skin.
                GUI.skin = m_foundGUISkin;
                m_consoleWindows[i].DrawConsoleWindow();
            }
        }

        public int AddConsoleWindow(obmeTorWindow a_window)
        {
            m_consoleWindows.Add(a_window);
            return ++m_lastWindowId;
        }

        public bool RemoveWindow(obmeTorWindow a_window)
        {
            return m_consoleWindows.Remove(a_window);
        }
    }
}
