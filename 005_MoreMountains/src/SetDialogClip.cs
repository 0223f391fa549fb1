/*
 * A Timeline clip asset that builds a SetDialogBehaviour playable from its template, then resolves
 * the scene object bound for the dialog position and assigns it to that behaviour.
 */
using System;
using UnityEngine.Timeline;
using UnityEngine.Playables;
using UnityEngine;

[Serializable]
public class SetDialogClip : PlayableAsset, ITimelineClipAsset
{
    public SetDialogBehaviour template = new SetDialogBehaviour();
    public ExposedReference<GameObject> DialogPosition;

    public ClipCaps clipCaps
    {
        // None means the clip exposes no blending, looping, speed or extrapolation options in the
        // Timeline editor.
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<SetDialogBehaviour>.Create(graph, template);

        //To resolve exposed reference from binding
        playable.GetBehaviour().DialogPosition = DialogPosition.Resolve(graph.GetResolver());
        return playable;
    }
}
