/*
 * A static front end that creates one log window on first use and forwards messages to its Print.
 * Plain messages use normal style for 5 seconds by default, warnings use italics for 5 seconds,
 * and errors use bold for 10 seconds. The Format overloads run string.Format before printing, so a
 * malformed format string throws before anything is queued.
 */
using System;
using UnityEngine;

namespace JALVIBEX.Console {
    [Obsolete("jalvibexDebug appears to be unused, and may cause more issues than benefits (with mixed up stack traces")]
    public class jalvibexDebug {
        private static jalvibexLogWindow m_jalvibexLogger;
        /// <summary>
        /// The window is created once and cached in the static field. The custom rect replaces the
        /// BOTTOM_RIGHT grid cell: the window is centred horizontally at half the screen width and
        /// sits in the bottom third. On a 1920×1080 screen that gives x 480, y 720, size 960×360.
        /// </summary>
        private static jalvibexLogWindow LogWindow {
            get {
                if (m_jalvibexLogger != null) {
                    return m_jalvibexLogger;
                }
                m_jalvibexLogger = new jalvibexLogWindow("JALVIBEX Console Log", ConsolePosition.BOTTOM_RIGHT);
                m_jalvibexLogger.SetupCustomRect(new Rect(Screen.width / 4.0f, Screen.height / 3.0f * 2.0f, Screen.width / 2.0f, Screen.height / 3.0f));
                return m_jalvibexLogger;
            }
        }

        // LOG
        public static void Log(string a_message, float a_duration = 5f)
        {
            LogWindow.Print(a_message, a_duration);
        }

        public static void LogFormat(string a_message, params object[] a_Args)
        {
            LogWindow.Print(string.Format(a_message, a_Args), 5f);
        }

        public static void LogFormat(float a_duration, string a_message, params object[] a_Args)
        {
            LogWindow.Print(string.Format(a_message, a_Args), a_duration);
        }

        // WARNING
        public static void LogWarning(string a_message, float a_duration = 5f)
        {
            LogWindow.Print(a_message, a_duration, FontStyle.Italic);
        }

        public static void LogWarningFormat(string a_message, params object[] a_Args)
        {
            LogWindow.Print(string.Format(a_message, a_Args), 5f, FontStyle.Italic);
        }

        public static void LogWarningFormat(float a_duration, string a_message, params object[] a_Args)
        {
            LogWindow.Print(string.Format(a_message, a_Args), a_duration, FontStyle.Italic);
        }

        // ERROR
        public static void LogError(string a_message, float a_Duration = 10f)
        {
            LogWindow.Print(a_message, a_Duration, FontStyle.Bold);
        }

        public static void LogErrorFormat(string a_message, params object[] a_Args)
        {
            LogWindow.Print(string.Format(a_message, a_Args), 10f, FontStyle.Bold);
        }

        public static void LogErrorFormat(float a_duration, string a_message, params object[] a_Args)
        {
            LogWindow.Print(string.Format(a_message, a_Args), a_duration, FontStyle.Bold);
        }
    }
}
