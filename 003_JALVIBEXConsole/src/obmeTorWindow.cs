/*
 * The base class for console windows. It holds the manager-assigned id and the current rect, and
 * computes default rects from a 3×3 grid of screen thirds. An id of -1 means the window is
 * unregistered. InitWindow registers only from that state, and ShutDown returns to it, so a later
 * InitWindow registers the window again. Subclasses return the rect to store from DrawWindow on
 * every pass.
 */
using UnityEngine;

namespace JALVIBEX.Console {
    public enum ConsolePosition : int {
        TOP_LEFT = 0,
        TOP_MIDDLE,
        TOP_RIGHT,
        CENTRE_LEFT,
        CENTRE_MIDDLE,
        CENTRE_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_MIDDLE,
        BOTTOM_RIGHT
    }

    public abstract class obmeTorWindow {
        private int m_windowId = -1;

        private Rect m_windowRect;

        protected int WindowID { get { return m_windowId; } }

        protected ConsolePosition WindowPosition = ConsolePosition.TOP_RIGHT;

        protected abstract Rect DrawWindow(Rect a_windowRect);

        /// <summary>
        /// Changing the returned Rect does not move the window; use SetupCustomRect for that.
        /// </summary>
        public Rect CurrentRect { get { return new Rect(m_windowRect); } }

        private Vector2 GetConsoleSize()
        {
            return new Vector2(Screen.width / 3.0f, Screen.height / 3.0f);
        }

        /// <summary>
        /// On a 1920×1080 screen each cell is 640×360, so BOTTOM_RIGHT starts at (1280, 720).
        /// </summary>
        private Vector2 GetConsolePosition(ConsolePosition a_position)
        {
            float windowWidth = Screen.width / 3.0f;
            float windowHeight = Screen.height / 3.0f;
            switch (a_position) {
                case ConsolePosition.TOP_LEFT:
                    return new Vector2(0.0f, 0.0f);
                case ConsolePosition.TOP_MIDDLE:
                    return new Vector2(windowWidth, 0.0f);
                case ConsolePosition.TOP_RIGHT:
                    return new Vector2(windowWidth * 2.0f, 0.0f);

                case ConsolePosition.CENTRE_LEFT:
                    return new Vector2(0.0f, windowHeight);
                case ConsolePosition.CENTRE_MIDDLE:
                    return new Vector2(windowWidth, windowHeight);
                case ConsolePosition.CENTRE_RIGHT:
                    return new Vector2(windowWidth * 2.0f, windowHeight);

                case ConsolePosition.BOTTOM_LEFT:
                    return new Vector2(0.0f, windowHeight * 2.0f);
                case ConsolePosition.BOTTOM_MIDDLE:
                    return new Vector2(windowWidth, windowHeight * 2.0f);
                case ConsolePosition.BOTTOM_RIGHT:
                    return new Vector2(windowWidth * 2.0f, windowHeight * 2.0f);
                default: return Vector2.zero;
            }
        }

        /// <summary>
        /// Handle window init
        /// </summary>
        public void InitWindow()
        {
            if (m_windowId == -1) {
                m_windowId = obmeTor.RegisterWindow(this);
            }
            // The rect is always recalculated here, so calling InitWindow again discards any
            // custom rect.
            m_windowRect = CalculateRect();
        }

        public void ShutDown()
        {
            // The id is reset only when the manager actually held this window.
            if (obmeTor.RemoveWindow(this)) {
                m_windowId = -1;
            }
        }

        public void SetupCustomRect(Rect a_customRect)
        {
            m_windowRect = a_customRect;
        }

        public void DisableCustomRect()
        {
            m_windowRect = CalculateRect();
        }

        public Rect CalculateRect()
        {
            return new Rect(GetConsolePosition(WindowPosition), GetConsoleSize());
        }

        public void DrawConsoleWindow()
        {
            // Storing the returned rect keeps any position change made by dragging.
            m_windowRect = DrawWindow(m_windowRect);
        }
    }
}
