using UnityEngine;

namespace JALVIBEX.ConsoleManagers.Utilities
{
    public class ConsoleVirtualKeyboardManager : MonoBehaviourSingletonPersistent<ConsoleVirtualKeyboardManager>
    {
        private bool m_IsKeyboardActive = false;

        /// <summary>
        /// Initialize runs on every access before the singleton is returned, so it has to be cheap
        /// and repeatable.
        /// </summary>
        public static ConsoleVirtualKeyboardManager Instance 
        {  
            get 
            {
                ConsoleVirtualKeyboardManager Instance = MonoBehaviourSingletonPersistent<ConsoleVirtualKeyboardManager>.Instance;
                Instance.Initialize();
                return Instance; 
            }
        }

        public System.Action<string> VirtualKeyboardText_Recieved;

        public bool IsKeyboardActive { get { return m_IsKeyboardActive; } }

        private void OnDestroy()
        {

        }

        private void Initialize()
        {
        }

        /// <summary>
        /// On this platform this only logs an error. Nothing here raises
        /// VirtualKeyboardText_Recieved or sets IsKeyboardActive, so it stays false.
        /// </summary>
        public void ShowVirtualKeyboard(string a_DefaultText, string a_TitleText, string a_Description, object a_ParameterObject = null)
        {
            Debug.LogError("Virtual keyboard not implemented on this platform.");
        }

        public void HideVirtualKeyboard(string a_DefaultText, string a_TitleText, string a_Description)
        {
        }
    }

    public static class ConsoleSystemLanguage
    {
        /// <summary>
        /// Get the system language for the user. This does not update when a user manually changes the system language. 
        /// Restart the game to update the language.
        /// </summary>
        /// <value>The system language.</value>
        public static SystemLanguage SystemLanguage
        {
            // Read on each access, so the value follows whatever Application.systemLanguage
            // reports at the time.
            get
            {
                return Application.systemLanguage;
            }
        }
    }
}
