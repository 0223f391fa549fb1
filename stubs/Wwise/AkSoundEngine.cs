// Stand-in for the Wwise Unity integration (AkSoundEngine, AkInitializer, AK.Wwise.Event): posted events (name, game object, playing id, paused or stopped), states, switches per game object and RTPC values are recorded; no audio is produced.
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT
{
	AK_NotImplemented = 0,
	AK_Success = 1,
	AK_Fail = 2
}

/// <summary>The actions ExecuteActionOnPlayingID takes on a playing id.</summary>
public enum AkActionOnEventType
{
	AkActionOnEventType_Stop = 0,
	AkActionOnEventType_Pause = 1,
	AkActionOnEventType_Resume = 2
}

/// <summary>An event as posted, and what has since been done to its playing id.</summary>
public class AkPostedEvent
{
	public string EventName;
	public GameObject GameObject;
	public bool Paused;
	public bool Stopped;
}

public static class AkSoundEngine
{
	public const uint AK_INVALID_PLAYING_ID = 0;

	static bool _initialized;
	static uint _nextPlayingId = 1;

	static readonly Dictionary<string, string> _states = new Dictionary<string, string>();
	static readonly Dictionary<string, float> _rtpcValues = new Dictionary<string, float>();
	static readonly Dictionary<uint, AkPostedEvent> _posted = new Dictionary<uint, AkPostedEvent>();
	static readonly Dictionary<(GameObject, string), string> _switches = new Dictionary<(GameObject, string), string>();

	/// <summary>State group → current state.</summary>
	public static IReadOnlyDictionary<string, string> States { get { return _states; } }
	/// <summary>Global RTPC name → value.</summary>
	public static IReadOnlyDictionary<string, float> RTPCValues { get { return _rtpcValues; } }
	/// <summary>Playing id → the event posted.</summary>
	public static IReadOnlyDictionary<uint, AkPostedEvent> Posted { get { return _posted; } }
	/// <summary>(game object, switch group) → current switch state.</summary>
	public static IReadOnlyDictionary<(GameObject, string), string> Switches { get { return _switches; } }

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
		_posted[_nextPlayingId] = new AkPostedEvent { EventName = eventName, GameObject = gameObject };
		return _nextPlayingId++;
	}

	public static void ExecuteActionOnPlayingID(AkActionOnEventType actionType, uint playingId)
	{
		AkPostedEvent posted;
		if (_posted.TryGetValue(playingId, out posted))
		{
			posted.Stopped |= actionType == AkActionOnEventType.AkActionOnEventType_Stop;
			posted.Paused = actionType == AkActionOnEventType.AkActionOnEventType_Pause;
		}
	}

	public static void StopPlayingID(uint playingId)
	{
		ExecuteActionOnPlayingID(AkActionOnEventType.AkActionOnEventType_Stop, playingId);
	}

	public static void StopAll()
	{
		foreach (AkPostedEvent posted in _posted.Values) posted.Stopped = true;
	}

	public static void StopAll(GameObject gameObject)
	{
		foreach (AkPostedEvent posted in _posted.Values) posted.Stopped |= ReferenceEquals(posted.GameObject, gameObject);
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
		_switches[(gameObject, switchGroup)] = switchState;
		return AKRESULT.AK_Success;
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
		return AKRESULT.AK_Success;
	}

	public static AKRESULT WakeupFromSuspend()
	{
		return AKRESULT.AK_Success;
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

		public bool IsValid() { return !string.IsNullOrEmpty(Name); }

		public uint Post(GameObject gameObject)
		{
			return IsValid() ? AkSoundEngine.PostEvent(Name, gameObject) : AkSoundEngine.AK_INVALID_PLAYING_ID;
		}
	}
}
