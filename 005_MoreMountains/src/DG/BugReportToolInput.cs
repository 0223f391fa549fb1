/*
 * Each frame while IsReportToolEnabled is set, polls player 0's Rewired buttons: action 35 opens
 * or closes the bug report window through ReportBugUIManager, and action 43 saves a screenshot
 * with SaveTextureToFile. Both buttons are ignored while UsageExample.Instance.IsInProgress is
 * true.
 */
using UnityEngine;
using MoreMountains.Tools;
using Rewired;

namespace DG
{
    public class BugReportToolInput : PersistentSingleton<BugReportToolInput>
    {
        public bool IsReportToolEnabled = false;

        [SerializeField]
        private ReportBugUIManager _uiManager;

        private void Update()
        {
            if (IsReportToolEnabled)
            {
                if (UsageExample.Instance.IsInProgress)
                {
                    return;
                }

                //report bug action
                if (ReInput.players.GetPlayer(0).GetButtonDown(35))
                {
                    // One button press flips the window's state, based on IsOpen at the moment of
                    // the press.
                    if (!_uiManager.IsOpen)
                    {
                        _uiManager.OpenBugReportTool();
                    }
                    else
                    {
                        _uiManager.CloseBugReportTool();
                    }
                }

                //screenshot action
                if (ReInput.players.GetPlayer(0).GetButtonDown(43))
                {
                    Debug.Log("ScreenShot saved");
                    SaveTextureToFile.Save();
                }
            }
        }

    }
}
