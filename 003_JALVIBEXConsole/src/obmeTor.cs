/*
 * A static entry point that finds or creates the console manager and then registers windows with
 * it or removes them. Removal returns false when no manager has been located yet.
 */
using UnityEngine;

namespace JALVIBEX.Console {
    public class obmeTor {
        static obmeTorManager m_consoleInstance;

        static void CheckForConsoleManager()
        {
            if (m_consoleInstance == null) {
                // Unity's == treats a destroyed component as null, so a destroyed manager is
                // looked up or created again.
                m_consoleInstance = GameObject.FindObjectOfType<obmeTorManager>();
                if (m_consoleInstance == null) {
                    m_consoleInstance = new GameObject().AddComponent<obmeTorManager>();
                }
            }
        }

        public static int RegisterWindow(obmeTorWindow a_windowToSetup)
        {
            CheckForConsoleManager();

            return m_consoleInstance.AddConsoleWindow(a_windowToSetup);
        }

        public static bool RemoveWindow(obmeTorWindow a_window)
        {
            return (m_consoleInstance != null) && m_consoleInstance.RemoveWindow(a_window);
        }
    }
}
