// Stand-in for the Wwise Unity integration (AkSoundEngine, AkInitializer, AK.Wwise.Event): posted events, states, switches and RTPC values are recorded; no audio is produced.
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT
{
	AK_NotImplemented = 0,
	AK_Success = 1,
	AK_Fail = 2
}

/// <summary>One posted event; it counts as playing until it is stopped.</summary>
public class AkPostedEvent
{
	public uint PlayingId;
	public string EventName;
	public GameObject GameObject;
	public bool IsPlaying = true;
}

public static class AkSoundEngine
{
	public const uint AK_INVALID_PLAYING_ID = 0;

	static bool _initialized;
	static bool _suspended;
	static uint _nextPlayingId = 1;

	static readonly List<AkPostedEvent> _postedEvents = new List<AkPostedEvent>();
	static readonly Dictionary<string, string> _states = new Dictionary<string, string>();
	static readonly Dictionary<GameObject, Dictionary<string, string>> _switches = new Dictionary<GameObject, Dictionary<string, string>>();
	static readonly Dictionary<string, float> _rtpcValues = new Dictionary<string, float>();

	/// <summary>Every event posted since start, in order.</summary>
	public static IReadOnlyList<AkPostedEvent> PostedEvents { get { return _postedEvents; } }
	/// <summary>State group → current state.</summary>
	public static IReadOnlyDictionary<string, string> States { get { return _states; } }
	/// <summary>Global RTPC name → value.</summary>
	public static IReadOnlyDictionary<string, float> RTPCValues { get { return _rtpcValues; } }
	public static bool IsSuspended { get { return _suspended; } }

	/// <summary>Done by AkInitializer when it wakes.</summary>
	public static void Init()
	{
		_initialized = true;
	}

	public static bool IsInitialized() { return _initialized; }

	/// <summary>A new playing id (> 0), or AK_INVALID_PLAYING_ID when the sound engine is not initialised.</summary>
	public static uint PostEvent(string eventName, GameObject gameObject)
	{
		if (!_initialized || string.IsNullOrEmpty(eventName))
		{
			return AK_INVALID_PLAYING_ID;
		}
		AkPostedEvent posted = new AkPostedEvent { PlayingId = _nextPlayingId++, EventName = eventName, GameObject = gameObject };
		_postedEvents.Add(posted);
		return posted.PlayingId;
	}

	public static void StopPlayingID(uint playingId)
	{
		foreach (AkPostedEvent posted in _postedEvents)
		{
			if (posted.PlayingId == playingId)
			{
				posted.IsPlaying = false;
			}
		}
	}

	public static void StopAll()
	{
		foreach (AkPostedEvent posted in _postedEvents)
		{
			posted.IsPlaying = false;
		}
	}

	public static void StopAll(GameObject gameObject)
	{
		foreach (AkPostedEvent posted in _postedEvents)
		{
			if (posted.GameObject == gameObject)
			{
				posted.IsPlaying = false;
			}
		}
	}

	public static AKRESULT SetState(string stateGroup, string state)
	{
		if (!_initialized)
		{
			return AKRESULT.AK_Fail;
		}
		_states[stateGroup] = state;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT SetSwitch(string switchGroup, string switchState, GameObject gameObject)
	{
		if (!_initialized || ReferenceEquals(gameObject, null))
		{
			return AKRESULT.AK_Fail;
		}
		Dictionary<string, string> switches;
		if (!_switches.TryGetValue(gameObject, out switches))
		{
			switches = new Dictionary<string, string>();
			_switches[gameObject] = switches;
		}
		switches[switchGroup] = switchState;
		return AKRESULT.AK_Success;
	}

	/// <summary>The switch last set on the game object for the group, or null.</summary>
	public static string GetSwitch(string switchGroup, GameObject gameObject)
	{
		Dictionary<string, string> switches;
		string value;
		return gameObject != null && _switches.TryGetValue(gameObject, out switches) && switches.TryGetValue(switchGroup, out value) ? value : null;
	}

	public static AKRESULT SetRTPCValue(string rtpcName, float value)
	{
		if (!_initialized)
		{
			return AKRESULT.AK_Fail;
		}
		_rtpcValues[rtpcName] = value;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT Suspend(bool renderAnyway = false)
	{
		_suspended = true;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT WakeupFromSuspend()
	{
		_suspended = false;
		return AKRESULT.AK_Success;
	}

	/// <summary>Wwise's short id of a name: 32-bit FNV-1 hash of the lower-case name.</summary>
	public static uint GetIDFromString(string name)
	{
		uint hash = 2166136261;
		foreach (char c in name.ToLowerInvariant())
		{
			hash = unchecked(hash * 16777619) ^ (byte)c;
		}
		return hash;
	}
}

/// <summary>Starts the sound engine when it wakes.</summary>
public class AkInitializer : MonoBehaviour
{
	protected virtual void Awake()
	{
		AkSoundEngine.Init();
	}
}

namespace AK.Wwise
{
	/// <summary>A Wwise event chosen in the inspector, by name.</summary>
	[System.Serializable]
	public class Event
	{
		public string Name = "";

		public uint Id { get { return IsValid() ? AkSoundEngine.GetIDFromString(Name) : 0; } }

		public bool IsValid() { return !string.IsNullOrEmpty(Name); }

		public uint Post(GameObject gameObject)
		{
			return IsValid() ? AkSoundEngine.PostEvent(Name, gameObject) : AkSoundEngine.AK_INVALID_PLAYING_ID;
		}
	}
}
