using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// i.  prefab for one entry on list of current objectives, sets text values on objective object 
///     reference
/// </summary>
public class ObjectivesEntry : MonoBehaviour
{
    [HideInInspector] public string                 ObjectiveID;
    public LocalizedTextMeshProUGUI                 ObjectiveText;
    public LocalizedTextMeshProUGUI                 ProgressText;
    
    /// <summary>
    /// ObjectiveID is stored so that later updates and completions can find this entry again.
    /// </summary>
    public void         SetText(Objective objective)
    {
        ObjectiveID   = objective.ObjectiveID;
        ObjectiveText.SetLocalizationKey(objective.ObjectiveText);

        // Hidden by default; shown again only for objectives that count progress, so a reused
        // entry never keeps stale progress.
        ProgressText.gameObject.SetActive(false);

        // display each part of text ( one  part  without  progress  value and one  with )
        // because ebery objective can have progress
        if (objective.CountProgress)
        {
            ProgressText.gameObject.SetActive(true);
            ProgressText.SetLocalizationKey("OBJECTIVES.PROGRESS", objective.CurrentProgress, objective.TargetProgress);
        }
    }
}
