// Stand-in for Rewired's InputMapper (Rewired): listens for an input to bind: a key pressed on the keyboard (Unity's Input) is bound in a keyboard map; it stops then, when the timeout runs out or when Stop is called.
using System;
using System.Collections.Generic;
using System.Linq;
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
		Context m_Context;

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
			m_Context = mappingContext;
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

		/// <summary>One frame of listening (real time): when listening for a keyboard map, a key that went down is polled; then the timeout runs.</summary>
		public void Tick(float unscaledDeltaTime)
		{
			if (!isListening) return;
			if (m_Context.controllerMap.controllerType == ControllerType.Keyboard)
				foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
					if (key > KeyCode.None && key < KeyCode.Mouse0 && Input.GetKeyDown(key)) { Poll(key); break; }
			m_ListenTime += unscaledDeltaTime;
			if (isListening && m_Options.timeout > 0f && m_ListenTime >= m_Options.timeout) Stop();
		}

		/// <summary>An allowed key is bound to the context's action; when another action of the map has it, the conflict
		/// goes to ConflictFoundEvent and its response decides (Cancel stops, Replace takes the key from the other action,
		/// Add keeps both, Ignore goes on listening).</summary>
		void Poll(KeyCode key)
		{
			var info = new ControllerPollingInfo(ReInput.controllers.Keyboard, (int)key);
			if (m_Options.isElementAllowedCallback != null && !m_Options.isElementAllowedCallback(info)) return;
			var context = m_Context;
			var conflicts = context.controllerMap.AllMaps.Where(a => a.elementIdentifierId == (int)key && a.actionId != context.actionId
				&& a != context.actionElementMapToReplace).ToList();
			if (conflicts.Count == 0 || ConflictFoundEvent == null) { Bind(context, key); return; }
			ConflictFoundEvent(new ConflictFoundEventData
			{
				responseCallback = response =>
				{
					if (response == ConflictResponse.Cancel) Stop();
					if (response == ConflictResponse.Replace) foreach (var c in conflicts) context.controllerMap.AllMaps.Remove(c);
					if (response == ConflictResponse.Replace || response == ConflictResponse.Add) Bind(context, key);
				}
			});
		}

		/// <summary>The key takes the place of the binding to replace (or is added), InputMappedEvent fires, and listening stops.</summary>
		void Bind(Context context, KeyCode key)
		{
			var bindings = context.controllerMap.AllMaps;
			var binding = new ActionElementMap
			{
				actionId = context.actionId, elementIdentifierId = (int)key, elementIdentifierName = key.ToString(),
				axisRange = context.actionRange == AxisRange.Full ? AxisRange.Full : AxisRange.Positive,
				axisContribution = context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive
			};
			int index = bindings.IndexOf(context.actionElementMapToReplace);
			if (index >= 0) bindings[index] = binding;
			else bindings.Add(binding);
			if (InputMappedEvent != null) InputMappedEvent(new InputMappedEventData());
			Stop();
		}
	}

	/// <summary>The hidden object (DontDestroyOnLoad) whose Update lets listening input mappers time out.</summary>
	public class InputMapperRunner : MonoBehaviour
	{
		static InputMapperRunner s_Instance;
		static readonly List<InputMapper> s_Mappers = new List<InputMapper>();

		static InputMapperRunner() { UnityEngine.StandIn.PlayerLoop.Resetting += s_Mappers.Clear; }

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
