// Stand-in for Unity's Default Playables sample (TransformTween): the behaviour and mixer halves that TransformTweenTimeline.cs does not ship. They keep the tween's endpoints.
using UnityEngine;
using UnityEngine.Playables;

public class TransformTweenBehaviour : PlayableBehaviour
{
	public Transform startLocation;
	public Transform endLocation;
}

public class TransformTweenMixerBehaviour : PlayableBehaviour
{
}
