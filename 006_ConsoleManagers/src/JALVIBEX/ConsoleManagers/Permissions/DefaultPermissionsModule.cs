using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.Permissions
{
    /// <summary>
    /// This class is used as a default permissions module - used when no specific module for a console is found.
    /// </summary>
    public class DefaultPermissionsModule : IPermissionsModule
    {
        #region PRIVATE DATA/VARIABLES
        private PermissionsManager m_PermissionsManager;
        #endregion

        #region PUBLIC FUNCTIONS
        public void Initialise(MonoBehaviour a_PermissionsManagerMB)
        {
            // Needs a PermissionsManager on the same GameObject, which hosts the coroutines below.
            // Initialise must therefore run before CheckForPermission.
            m_PermissionsManager = a_PermissionsManagerMB.GetComponent<PermissionsManager>();
        }

        public void Shutdown()
        {
            
        }

        /// <summary>
        /// This function is used to check for a specific permission, return a bool result via callback function, and ask for permission (which fires an automatic popup)
        /// </summary>
        /// <param name="a_PermissionCheckData">A class containing the data of what is being requested, and the callback to be fired when the process has completed</param>
        public bool CheckForPermission(PermissionsManager.PermissionCheckData a_PermissionCheckData)
        {
            m_PermissionsManager.StartCoroutine(FireCallbackDelayed(a_PermissionCheckData));
            // Returning true claims every request, so modules after this one are never asked.
            return true;
        }

        private IEnumerator FireCallbackDelayed(PermissionsManager.PermissionCheckData a_PermissionCheckData)
        {
            yield return null; // Callbacks should be delayed by a frame

            // Every permission is granted one frame later. False is passed, so the grant is never
            // cached.
            bool result = true;
            Debug.Log("Checking for permission type [ " + a_PermissionCheckData.m_PermissionType.ToString() + " ] with value of [ " + result + " ]");
            a_PermissionCheckData.FireCallback(result, false);
        }
        #endregion
    }
}
