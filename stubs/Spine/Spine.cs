// Stand-in for the Spine runtime (Spine, Spine.Unity): SkeletonAnimation keeps its skeleton and the animations set per track; nothing is animated and no Spine events are raised.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class EventData
	{
		public string Name { get; private set; }

		public EventData(string name) { Name = name; }
	}

	public class Event
	{
		public EventData Data { get; private set; }

		public Event(float time, EventData data) { Data = data; }
	}

	public class TrackEntry
	{
		public int TrackIndex { get; set; }
		public string AnimationName { get; set; }
		public bool Loop { get; set; }
	}

	public class AnimationState
	{
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

		public event TrackEntryEventDelegate Event;

		readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop };
			_tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry entry;
			return _tracks.TryGetValue(trackIndex, out entry) ? entry : null;
		}

		public void ClearTrack(int trackIndex)
		{
			_tracks.Remove(trackIndex);
		}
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
		public string startsWith;
		public string dataField;

		public SpineAnimation(string startsWith = "", string dataField = "")
		{
			this.startsWith = startsWith;
			this.dataField = dataField;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpineSlot : PropertyAttribute
	{
		public string startsWith;
		public string dataField;

		public SpineSlot(string startsWith = "", string dataField = "")
		{
			this.startsWith = startsWith;
			this.dataField = dataField;
		}
	}
}
