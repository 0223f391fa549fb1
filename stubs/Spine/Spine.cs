// Stand-in for the Spine runtime (Spine, Spine.Unity): SkeletonAnimation keeps its skeleton; SetAnimation hands back the track entry; nothing is animated and no Spine events are raised.
using System;
using UnityEngine;

namespace Spine
{
	public class EventData
	{
		public string Name { get; private set; }
	}

	public class Event
	{
		public EventData Data { get; private set; }
	}

	public class TrackEntry
	{
	}

	public class AnimationState
	{
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

		public event TrackEntryEventDelegate Event;

		/// <summary>
		/// Returns a new empty entry for any name, without checking it or playing anything; the
		/// Spine runtime throws for an unknown animation name.
		/// </summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return new TrackEntry();
		}

		public void ClearTrack(int trackIndex) { }
	}

	public class Skeleton
	{
		public bool FlipX { get; set; }
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		readonly Spine.AnimationState _state = new Spine.AnimationState();
		readonly Skeleton _skeleton = new Skeleton();

		public Spine.AnimationState AnimationState { get { return _state; } }
		public Spine.AnimationState state { get { return _state; } }
		public Skeleton Skeleton { get { return _skeleton; } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpineAnimation : PropertyAttribute
	{
		public SpineAnimation(string startsWith = "", string dataField = "")
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpineSlot : PropertyAttribute
	{
		public SpineSlot(string startsWith = "", string dataField = "")
		{
		}
	}
}
