// Stand-in for the Wwise Unity integration (AkSoundEngine, AkInitializer, AK.Wwise.Event): events get playing ids, states and RTPC values are recorded; no audio is produced.
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT
{
	AK_NotImplemented = 0,
	AK_Success = 1,
	AK_Fail = 2
}

public static class AkSoundEngine
{
	public const uint AK_INVALID_PLAYING_ID = 0;

	static bool _initialized;
	static uint _nextPlayingId = 1;

	static readonly Dictionary<string, string> _states = new Dictionary<string, string>();
	static readonly Dictionary<string, float> _rtpcValues = new Dictionary<string, float>();

	/// <summary>State group → current state.</summary>
	public static IReadOnlyDictionary<string, string> States { get { return _states; } }
	/// <summary>Global RTPC name → value.</summary>
	public static IReadOnlyDictionary<string, float> RTPCValues { get { return _rtpcValues; } }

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
		return _nextPlayingId++;
	}

	public static void StopPlayingID(uint playingId) { }

	public static void StopAll() { }

	public static void StopAll(GameObject gameObject) { }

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
