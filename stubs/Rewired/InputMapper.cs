// Stand-in for Rewired's InputMapper (Rewired): listens for an input to bind; none arrives here, so it stops when the timeout runs out or Stop is called.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public class InputMapper
	{
		public enum ConflictResponse { Cancel, Replace, Add, Ignore }

		public class Options
		{
			/// <summary>Seconds to listen before stopping by itself (0 = no limit).</summary>
			public float timeout = 5f;
			public bool ignoreMouseXAxis;
			public bool ignoreMouseYAxis;
			public Func<ControllerPollingInfo, bool> isElementAllowedCallback;
		}

		public class Context
		{
			public int actionId;
			public ControllerMap controllerMap;
			public AxisRange actionRange;
			public ActionElementMap actionElementMapToReplace;
		}

		public class InputMappedEventData
		{
		}

		public class StoppedEventData
		{
		}

		public class ConflictFoundEventData
		{
			public bool isProtected;
			public Action<ConflictResponse> responseCallback;
		}

		readonly Options m_Options = new Options();
		float m_ListenTime;

		public Options options { get { return m_Options; } }
		public bool isListening { get; private set; }

		public event Action<InputMappedEventData> InputMappedEvent;
		public event Action<StoppedEventData> StoppedEvent;
		public event Action<ConflictFoundEventData> ConflictFoundEvent;

		/// <summary>Starts listening for an input to bind into the context's map. Returns false without a map.</summary>
		public bool Start(Context mappingContext)
		{
			if (mappingContext == null || mappingContext.controllerMap == null) return false;
			isListening = true;
			m_ListenTime = 0f;
			InputMapperRunner.Add(this);
			return true;
		}

		/// <summary>Stops listening; StoppedEvent fires when it was listening.</summary>
		public void Stop()
		{
			if (!isListening) return;
			isListening = false;
			InputMapperRunner.Remove(this);
			if (StoppedEvent != null) StoppedEvent(new StoppedEventData());
		}

		/// <summary>One frame of listening (real time): no input can arrive, so only the timeout runs.</summary>
		public void Tick(float unscaledDeltaTime)
		{
			if (!isListening) return;
			m_ListenTime += unscaledDeltaTime;
			if (m_Options.timeout > 0f && m_ListenTime >= m_Options.timeout) Stop();
		}
	}

	/// <summary>The hidden object (DontDestroyOnLoad) whose Update lets listening input mappers time out.</summary>
	public class InputMapperRunner : MonoBehaviour
	{
		static InputMapperRunner s_Instance;
		static readonly List<InputMapper> s_Mappers = new List<InputMapper>();

		public static void Add(InputMapper mapper)
		{
			if (!s_Mappers.Contains(mapper)) s_Mappers.Add(mapper);
			if (s_Instance == null)
			{
				var go = new GameObject("Rewired InputMapper");
				s_Instance = go.AddComponent<InputMapperRunner>();
				DontDestroyOnLoad(go);
			}
		}

		public static void Remove(InputMapper mapper) { s_Mappers.Remove(mapper); }

		void Update()
		{
			foreach (var m in s_Mappers.ToArray()) m.Tick(Time.unscaledDeltaTime);
		}
	}
}
