/*
 * A Timeline behaviour that starts a Fungus dialog block once, on the first frame its clip plays,
 * and can place the NPC dialog at a world position plus an offset before showing it. The began
 * flag is cleared when the clip finishes, so playing it again shows the dialog again.
 */
using System;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;
using MoreMountains.CorgiEngine;

[System.Serializable]
public class SetDialogBehaviour : PlayableBehaviour
{
    PlayableGraph graph;
    Playable thisPlayable;
    bool began = false;

    public string FungusBlockName = "";
    public GameObject DialogPosition;
    public UnityEngine.Vector2 DialogOffset;
    public bool UnfreezeAllOnComplete;
    public bool HideDialog;
    public bool IsCutSceneStatueDialogBubble;

    public override void OnPlayableCreate(Playable playable)
    {
        graph = playable.GetGraph();
        thisPlayable = playable;
        this.began = false;
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        // With an empty block name the behaviour does nothing. Setting began before the calls
        // means a dialog shows once per play, however many frames the clip spans.
        if (FungusBlockName != "" && !began)
        {
            began = true;
            // Positioning is skipped for statue bubbles and when no position object is bound, so
            // the dialog then appears wherever it currently sits.
            if (!IsCutSceneStatueDialogBubble)
                if (DialogPosition != null)
                    Helpers.SetNPCDialogPosition(DialogPosition.transform.position, DialogOffset.x, DialogOffset.y);
            Helpers.ShowFungusDialog(FungusBlockName, UnfreezeAllOnComplete, true);
        }
    }
    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        double length = playable.GetDuration();
        double time = playable.GetTime();
        float timeDelta = info.deltaTime;

        // Resets only when this pause lands at or past the clip's end. For example, with a
        // duration of 2.0, a time of 1.98 and a delta of 0.03, the sum 2.01 is at least 2.0, so
        // the reset happens; a pause in the middle of the clip keeps began set.
        if (info.evaluationType == FrameData.EvaluationType.Evaluate && time + timeDelta >= length)
        {
            this.began = false;
        }
    }
}
