/*
 * Shows the build version and revision on a UI Text label and in the log, once in Awake, from
 * jalvibexBuildInfo.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using JALVIBEX.BuildTool.ScriptableObjects;

namespace JALVIBEX.BuildTool
{
    public class VersionNumberDisplay : MonoBehaviour
    {
        [SerializeField]
        Text m_VersionLabel;

        void Awake()
        {
            string l_Revision = jalvibexBuildInfo.Instance.VersionControlRevision;
            // An empty revision is shown as "Dev Build", giving for example "Version X (rev Dev
            // Build)".
            if(jalvibexBuildInfo.Instance.VersionControlRevision == "")
                l_Revision = "Dev Build";

            string l_VersionString = "Version " + jalvibexBuildInfo.Instance.FullBuildVersion + " (rev " + l_Revision + ")";

            m_VersionLabel.text = l_VersionString;
            Debug.Log("This build is version [" + jalvibexBuildInfo.Instance.FullBuildVersion + "] revision [" + l_Revision + "].");

        }
    }
}
