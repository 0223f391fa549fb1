/*
 * Shows an ordered list of buttons and headers in one draggable GUILayout window that is
 * registered with the console manager, and draws them top to bottom on every GUI pass. Buttons are
 * matched by the delegate they invoke and headers by their text, so adding either one a second
 * time returns the existing index. When the active scene changes after the first two seconds of
 * play, every non-persistent control is dropped, unless the scene being left is build index 0.
 * Dispose unhooks the scene-change handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JALVIBEX.Console {
    public class jalvibexControlWindow : obmeTorWindow, IDisposable {
        /// <summary>
        /// Draw order is list order. Indices returned by AddButton and AddHeader point into this
        /// list and shift down when an earlier entry is removed.
        /// </summary>
        private List<BaseControl> m_controls = new List<BaseControl>();
        /// <summary>
        /// The caller-chosen index exposed through Index. It is separate from the WindowID that the
        /// manager hands out.
        /// </summary>
        private int m_windowIdx;
        private string m_controlWindowTitle;

        public int Index { get { return m_windowIdx; } }
        private List<BaseControl> ControlList { get { return m_controls; } }

        public jalvibexControlWindow(string a_windowTitle, ConsolePosition a_position, int a_windowIdx)
        {
            m_controlWindowTitle = a_windowTitle;
            WindowPosition = a_position;
            m_windowIdx = a_windowIdx;
            // InitWindow registers this window and computes its rect from WindowPosition, so the
            // position has to be assigned before this call.
            this.InitWindow();

            // The static event holds a reference to this window until Dispose removes the handler.
            SceneManager.activeSceneChanged += OnSceneChange;
        }

        public void Dispose()
        {
            SceneManager.activeSceneChanged -= OnSceneChange;
        }

        private void OnSceneChange(Scene a_currentScene, Scene a_nextScene)
        {
            Debug.LogWarning($"[jalvibexControlWindow] Active Scene Changed: [{a_currentScene.name} Index: {a_currentScene.buildIndex}] is current and [{a_nextScene.name} Index: {a_nextScene.buildIndex}] is next");
            // Unity passes the replaced scene first. For example, leaving scene 3 at ten seconds
            // removes a non-persistent button, while leaving scene 0 keeps it.
            if (Time.time > 2 && (a_currentScene.buildIndex != 0)) {
                Debug.LogWarning("[jalvibexControlWindow] Removing non persistent cheats...");
                ControlList.RemoveAll(RemoveNonPersistentControls);
            }
        }

        private bool RemoveNonPersistentControls(BaseControl a_control)
        {
            return !a_control.Persistent;
        }

        protected override Rect DrawWindow(Rect a_windowRect)
        {
            return GUILayout.Window(WindowID, a_windowRect, DrawControls, m_controlWindowTitle);
        }

        /// <summary>
        /// The window shuts itself down when it has no controls, or when its only control is a
        /// button bound to this instance's ShutDown.
        /// </summary>
        private void DrawControls(int a_windowID)
        {
            int numControls = ControlList.Count;
            if (numControls < 1) {   // shut down if empty
                ShutDown();
            }
            // Delegate equality compares both method and target, so only a button wired to this
            // window's own ShutDown matches.
            if (numControls == 1 && (ControlList[0] is ControlButton && ((ControlButton)ControlList[0]).ContainsAction(ShutDown))) {
                ShutDown();
            }
            for (int i = 0; i < numControls; ++i) {
                ControlList[i].Draw();
            }
            GUI.DragWindow();
        }

        public void RemoveControlAt(int a_indexToRemove)
        {
            ControlList.RemoveAt(a_indexToRemove);
        }

        /// <summary>
        /// An out-of-range index returns null instead of throwing.
        /// </summary>
        public BaseControl GetControlAt(int a_index)
        {
            if (a_index >= 0 && a_index < ControlList.Count) {
                return ControlList[a_index];
            }
            return null;
        }

        /// <summary>
        /// Delegates are compared with ==. On a match the existing index is returned and the new
        /// text, persistence and size are ignored.
        /// </summary>
        public int AddButton(Action a_method, string a_text, bool a_isPersistent, float a_sizePercentage)
        {
            int counter = ControlList.Count;
            //search if method already exists, then return that index
            for (int i = 0; i < counter; ++i) {
                if (ControlList[i] is ControlButton && ((ControlButton)ControlList[i]).ContainsAction(a_method)) {
                    return i;
                }
            }

            ControlList.Add(new ControlButton(a_method, a_text, a_isPersistent, a_sizePercentage));
            return (ControlList.Count - 1);
        }

        /// <summary>
        /// Headers match only on exact, case-sensitive text equality.
        /// </summary>
        public int AddHeader(string a_text, bool a_isPersistent, float a_sizePercentage)
        {
            int counter = ControlList.Count;
            for (int i = 0; i < counter; ++i) {
                if (ControlList[i] is ControlHeader && ((ControlHeader)ControlList[i]).Header == a_text) {
                    return i;
                }
            }

            ControlList.Add(new ControlHeader(a_text, a_isPersistent, a_sizePercentage));
            return (ControlList.Count - 1);
        }

        /// <summary>
        /// Only the first matching button is removed. If there is no match, nothing happens.
        /// </summary>
        public void RemoveButton(Action a_method)
        {
            int index = -1;
            int counter = ControlList.Count;
            for (int i = 0; i < counter; ++i) {
                ControlButton button = ControlList[i] as ControlButton;
                if (button != null && button.ContainsAction(a_method)) {
                    index = i;
                    break;
                }
            }
            if (index != -1) {
                ControlList.RemoveAt(index);
            }
        }

        /// <summary>
        /// Only the first button bound to the delegate is updated.
        /// </summary>
        public void SetButtonState(Action a_method, bool a_state)
        {
            int counter = ControlList.Count;
            for (int i = 0; i < counter; ++i) {
                ControlButton button = ControlList[i] as ControlButton;
                if (button != null && button.ContainsAction(a_method)) {
                    button.SetControlEnabled(a_state);
                    break;
                }
            }
        }

        /// <summary>
        /// m_sizePercentage scales the natural height of the control's text in the current skin.
        /// </summary>
        public abstract class BaseControl {
            protected bool m_IsEnabled = true;
            protected bool m_persist;
            protected float m_sizePercentage = 1.0f;

            public bool Persistent { get { return m_persist; } }
            protected abstract void DrawControl();

            public void SetControlEnabled(bool a_state)
            {
                m_IsEnabled = a_state;
            }

            /// <summary>
            /// GUI.enabled is turned back on after each control, so a disabled control does not
            /// grey out the controls drawn after it.
            /// </summary>
            public void Draw()
            {
                GUI.enabled = m_IsEnabled;
                DrawControl();
                GUI.enabled = true;
            }
            
        }

        private class ControlButton : BaseControl {
            private Action m_MethodToInvoke;
            private string m_buttonText;
            private GUIContent m_guiContent;

            public ControlButton(Action a_action, string a_buttonText, bool a_persistent, float a_sizePercentage)
            {
                m_MethodToInvoke = a_action;
                m_buttonText = a_buttonText;
                m_persist = a_persistent;
                m_sizePercentage = a_sizePercentage;
                m_guiContent = new GUIContent(m_buttonText);
            }

            public bool ContainsAction(Action a_methodToCheck)
            {
                if (m_MethodToInvoke == a_methodToCheck) {
                    return true;
                }
                return false;
            }

            protected override void DrawControl()
            {
                // For example, a natural button height of 20 px with size 1.5 gives 30 px. The
                // action runs inside the GUI pass in which the click is reported.
                if (GUILayout.Button(m_buttonText, GUILayout.Height(GUI.skin.button.CalcSize(m_guiContent).y * m_sizePercentage))) {
                    m_MethodToInvoke();
                }
            }
        }

        private class ControlHeader : BaseControl {
            private string m_headerText;
            private GUIContent m_guiContent;

            public string Header { get { return m_headerText; } }
            public ControlHeader(string a_headerText, bool a_isPersistent, float a_sizePercent)
            {
                m_headerText = a_headerText;
                m_persist = a_isPersistent;
                m_sizePercentage = a_sizePercent;
                m_guiContent = new GUIContent(m_headerText);
            }

            protected override void DrawControl()
            {
                // Headers use the same height scaling as buttons, but measured with the label
                // style.
                GUILayout.Label(m_headerText, GUILayout.Height(GUI.skin.label.CalcSize(m_guiContent).y * m_sizePercentage));
            }
        }
    }
}
