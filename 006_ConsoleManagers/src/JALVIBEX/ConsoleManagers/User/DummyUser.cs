using UnityEngine;

namespace JALVIBEX.ConsoleManagers.User
{
    /// <summary>
    /// ID and display name are fixed at construction. Only the display name can change afterwards.
    /// </summary>
    public class DummyUser : IConsoleUser
    {
        private string m_UserUniqueID;
        private string m_UserDisplayName;

        public DummyUser(string a_UserUniqueID, string a_UserDisplayName)
        {
            m_UserUniqueID = a_UserUniqueID;
            m_UserDisplayName = a_UserDisplayName;
        }

        public string UserUniqueID { get { return m_UserUniqueID; } }
        public string UserDisplayName { get { return m_UserDisplayName; } }

        public void GetUserIconAsync(ConsoleUserManager.UserIconSize a_IconSize, System.Action<bool, Texture2D> a_Callback)
        {
            if (a_Callback == null)
                return;

            // Always reports failure with a null texture, so callers that cache only successes
            // keep nothing for this user.
            a_Callback(false, null);
        }

        public bool CanRenameUser
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only the display name changes. UserUniqueID, and any cache key built from it, stays the
        /// same.
        /// </summary>
        public void DoRenameUser(string a_NewDisplayName)
        {
            // Game shouldn't use this. We'll fake it though if it does even if the user info is still their actual username.
            m_UserDisplayName = a_NewDisplayName;
        }
    }
}
