/*
 * Defines a Timeline clip and track for transform tweens. The clip holds a behaviour template and
 * exposed start and end transforms; the track binds to a Transform and mixes its clips through a
 * TransformTweenMixerBehaviour with one input per clip.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class TransformTweenClip : PlayableAsset, ITimelineClipAsset
{
    public TransformTweenBehaviour template = new TransformTweenBehaviour ();
    public ExposedReference<Transform> startLocation;
    public ExposedReference<Transform> endLocation;

    public ClipCaps clipCaps
    {
        get { return ClipCaps.Blending; }   // can crossfade from one tween to another
    }

    public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
    {
        // Create copies the template, so the scene transforms are resolved into each playable's
        // own behaviour through the graph's resolver, not into the shared template.
        ScriptPlayable<TransformTweenBehaviour> playable = ScriptPlayable<TransformTweenBehaviour>.Create (graph, template);
        TransformTweenBehaviour clone = playable.GetBehaviour ();
        clone.startLocation = startLocation.Resolve (graph.GetResolver ());
        clone.endLocation = endLocation.Resolve (graph.GetResolver ());
        return playable;
    }
}

[TrackColor (0.855f, 0.8623f, 0.87f)]
[TrackClipType (typeof (TransformTweenClip))]
[TrackBindingType (typeof (Transform))]
public class TransformTweenTrack : TrackAsset
{
    public override Playable CreateTrackMixer (PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<TransformTweenMixerBehaviour>.Create (graph, inputCount);
    }

    public override void GatherProperties (PlayableDirector director, IPropertyCollector driver)
    {
        base.GatherProperties (director, driver);
    }
}
