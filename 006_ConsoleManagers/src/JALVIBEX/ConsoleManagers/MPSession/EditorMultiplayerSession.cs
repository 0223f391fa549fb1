using System.Collections.Generic;

namespace JALVIBEX.ConsoleManagers.MPSession
{
    /// <summary>
    /// Information about a session
    /// </summary>
    public class EditorMultiplayerSession : IMultiplayerSession
    {
        /// <summary>
        /// Users in the session
        /// </summary>
        public List<IMultiplayerSessionUser> MultiplayerSessionUsers
        {
            // Each read builds a new empty list, so items added to it are lost.
            get
            {
                return new List<IMultiplayerSessionUser>();
            }
        }

        /// <summary>
        /// The session ID
        /// </summary>
        public string SessionID
        {
            get
            {
                // Every editor session reports this same ID.
                return "EditorSession";
            }
        }

        public List<KeyValuePair<string, string>> GetCustomProperties()
        {
            return new List<KeyValuePair<string, string>>();
        }
    }
}
