/*
 * Deactivates its own GameObject on Awake unless running in a debug build.
 */
using UnityEngine;

public class HideDebugBuild : MonoBehaviour
{
        private void Awake()
        {
                if (!Debug.isDebugBuild)
                {
                        this.gameObject.SetActive(false);
                }
        }
}
