/*
 * A static list of control windows keyed by a caller-supplied index, plus AddButton and AddHeader
 * overloads. GetCheatsMenu returns the window whose Index matches, re-running its InitWindow, or
 * else creates a new window at the top-left cell. A new window is shifted down by a tenth of the
 * screen height for each window already listed and is given a persistent "Close Menu" button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALVIBEX.Console {
    [Obsolete()]
    public class weldaTixMenu {
        private const string m_defaultWindowName = "CHEATS MENU";

        private static List<jalvibexControlWindow> m_cheatsWindows = new List<jalvibexControlWindow>();

        private static jalvibexControlWindow GetCheatsMenu(int a_windowIdx, string a_windowTitle)
        {
            int numWindows = m_cheatsWindows.Count;
            for (int i = 0; i < numWindows; ++i) {
                if (m_cheatsWindows[i].Index == a_windowIdx) {
                    // InitWindow registers a window that was shut down and resets its rect to the
                    // TOP_LEFT cell, which replaces the earlier downward offset.
                    m_cheatsWindows[i].InitWindow();
                    return m_cheatsWindows[i];
                }
            }

            jalvibexControlWindow cheatsMenu = new jalvibexControlWindow(a_windowTitle, ConsolePosition.TOP_LEFT, a_windowIdx);
            if (numWindows > 0) {
                Rect currentRect = cheatsMenu.CurrentRect;
                // For example, on a 1080 px tall screen with two existing windows, the new window
                // moves down 216 px.
                currentRect.Set(currentRect.x, currentRect.y + ((numWindows) * Screen.height * 0.1f), currentRect.width, currentRect.height);
                cheatsMenu.SetupCustomRect(currentRect);
            }
            m_cheatsWindows.Add(cheatsMenu);
            // The button is persistent, so it survives scene changes. While it is the only
            // control, the window closes itself on its next draw.
            cheatsMenu.AddButton(m_cheatsWindows[m_cheatsWindows.Count - 1].ShutDown, "Close Menu", true, 1.5f);

            return cheatsMenu;
        }

        private static bool FindMatchingIndex(jalvibexControlWindow a_windowToCheck, int a_index)
        {
            if (a_windowToCheck.Index == a_index) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// These shorter overloads fill in window 0, size 1.0 and the default title before
        /// forwarding to the six-argument form.
        /// </summary>
        public static int AddButton(Action a_buttonMethod, string a_buttonText)
        {
            return AddButton(a_buttonMethod, a_buttonText, false, 1.0f, 0, m_defaultWindowName);
        }

        public static int AddButton(Action a_buttonMethod, string a_buttonText, bool a_isPersistent)
        {
            return AddButton(a_buttonMethod, a_buttonText, a_isPersistent, 1.0f, 0, m_defaultWindowName);
        }

        public static int AddButton(Action a_buttonMethod, string a_buttonText, int a_windowIdx)
        {
            return AddButton(a_buttonMethod, a_buttonText, false, 1.0f, a_windowIdx, m_defaultWindowName);
        }

        public static int AddButton(Action a_buttonMethod, string a_buttonText, bool a_isPersistent, float a_buttonSizePercent)
        {
            return AddButton(a_buttonMethod, a_buttonText, a_isPersistent, a_buttonSizePercent, 0, m_defaultWindowName);
        }

        public static int AddButton(Action a_buttonMethod, string a_buttonText, bool a_isPersistent, float a_percentSize, int a_windowIdx, string a_windowTitle)
        {
            return -1;
        }

        public static void RemoveButton(Action a_buttonMethod, int a_windowIdx = 0)
        {

        }

        public static void SetButtonState(Action a_buttonToUpdate, bool a_newState, int a_windowIdx = 0)
        {

        }

        /// <summary>
        /// Same defaults as AddButton: window 0, size 1.0 and the default title.
        /// </summary>
        public static int AddHeader(string a_headerText, bool a_isPersistent = false)
        {
            return AddHeader(a_headerText, a_isPersistent, 1.0f, 0, m_defaultWindowName);
        }

        public static int AddHeader(string a_headerText, int a_windowIndex)
        {
            return AddHeader(a_headerText, false, 1.0f, a_windowIndex, m_defaultWindowName);
        }

        public static int AddHeader(string a_headerText, bool a_isPersistent, float a_percentSize, int a_windowIdx, string a_windowTitle)
        {
            return -1;
        }
    }
}
