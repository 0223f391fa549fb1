// Stand-in for Unity's Animator and animation assets: the Animator keeps its parameters and the state last played; no clip is sampled.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	public partial class Motion : Object { }

	public partial class AnimationClip : Motion
	{
		/// <summary>Length in seconds (settable here, since no clip asset is loaded).</summary>
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public bool isLooping { get; set; }
	}

	public partial class RuntimeAnimatorController : Object
	{
		/// <summary>Stand-in only: the clips the controller holds (no controller asset is loaded, so empty unless filled).</summary>
		public List<AnimationClip> StandInAnimationClips = new List<AnimationClip>();

		public virtual AnimationClip[] animationClips { get { return StandInAnimationClips.ToArray(); } }
	}

	public partial class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<AnimationClip, AnimationClip> m_Overrides = new Dictionary<AnimationClip, AnimationClip>();

		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public AnimationClip this[AnimationClip originalClip]
		{
			get { AnimationClip c; return originalClip != null && m_Overrides.TryGetValue(originalClip, out c) ? c : null; }
			set { if (originalClip != null) m_Overrides[originalClip] = value; }
		}

		public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
		{
			foreach (KeyValuePair<AnimationClip, AnimationClip> pair in overrides) this[pair.Key] = pair.Value;
		}

		/// <summary>The base controller's clips, each replaced by its override when there is one.</summary>
		public override AnimationClip[] animationClips
		{
			get
			{
				List<AnimationClip> result = new List<AnimationClip>();
				if (runtimeAnimatorController != null)
					foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
						result.Add(this[clip] ?? clip);
				return result.ToArray();
			}
		}
	}

	public partial class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
		public float defaultFloat { get; set; }
		public int defaultInt { get; set; }
		public bool defaultBool { get; set; }
	}

	public partial struct AnimatorStateInfo
	{
		public int fullPathHash { get; set; }
		public int shortNameHash { get; set; }
		public float normalizedTime { get; set; }

		/// <summary>True for the state's short name or its full path ("Base Layer.Name").</summary>
		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == fullPathHash || h == shortNameHash;
		}
	}

	public partial struct AnimatorClipInfo
	{
		public AnimationClip clip { get; set; }
	}

	public partial class Animator : Behaviour
	{
		sealed class Parameter
		{
			public string Name;
			public AnimatorControllerParameterType Type;
			public float Value;
		}

		sealed class LayerState
		{
			public int FullPathHash;
			public int ShortNameHash;
			public string Name;
			public float NormalizedTime;
		}

		static readonly Dictionary<int, string> s_HashNames = new Dictionary<int, string>();

		readonly Dictionary<int, Parameter> m_Parameters = new Dictionary<int, Parameter>();
		readonly List<int> m_Order = new List<int>();
		readonly Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public AnimatorUpdateMode updateMode { get; set; }

		/// <summary>Unity's parameter/state id: the CRC-32 of the UTF-8 name.</summary>
		public static int StringToHash(string name)
		{
			byte[] data = Encoding.UTF8.GetBytes(name ?? "");
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			int hash = (int)~crc;
			lock (s_HashNames) s_HashNames[hash] = name;
			return hash;
		}

		// ---- parameters ----
		/// <summary>The parameters set so far, in the order they were first set.</summary>
		public AnimatorControllerParameter[] parameters
		{
			get
			{
				List<AnimatorControllerParameter> list = new List<AnimatorControllerParameter>();
				foreach (int id in m_Order)
				{
					Parameter p = m_Parameters[id];
					list.Add(new AnimatorControllerParameter { name = p.Name, type = p.Type });
				}
				return list.ToArray();
			}
		}

		public void SetBool(string name, bool value) { Set(StringToHash(name), AnimatorControllerParameterType.Bool, value ? 1f : 0f); }
		public void SetBool(int id, bool value) { Set(id, AnimatorControllerParameterType.Bool, value ? 1f : 0f); }
		public bool GetBool(string name) { return Get(StringToHash(name)) != 0f; }
		public bool GetBool(int id) { return Get(id) != 0f; }
		public void SetFloat(string name, float value) { Set(StringToHash(name), AnimatorControllerParameterType.Float, value); }
		public void SetInteger(string name, int value) { Set(StringToHash(name), AnimatorControllerParameterType.Int, value); }
		/// <summary>A trigger stays set until reset (no state machine consumes it here).</summary>
		public void SetTrigger(string name) { Set(StringToHash(name), AnimatorControllerParameterType.Trigger, 1f); }
		public void ResetTrigger(string name) { Set(StringToHash(name), AnimatorControllerParameterType.Trigger, 0f); }

		void Set(int id, AnimatorControllerParameterType type, float value)
		{
			Parameter p;
			// A parameter is created the first time any Set call names it, and it takes that
			// call's type; in Unity, by contrast, parameters come from the controller, and setting
			// an unknown one only logs a warning.
			if (!m_Parameters.TryGetValue(id, out p))
			{
				string name;
				lock (s_HashNames) s_HashNames.TryGetValue(id, out name);
				p = new Parameter { Name = name ?? id.ToString(), Type = type };
				m_Parameters.Add(id, p);
				m_Order.Add(id);
			}
			else if (p.Type != type && !(p.Type == AnimatorControllerParameterType.Trigger && type == AnimatorControllerParameterType.Bool))
			{
				return; // Unity ignores a set of the wrong type
			}
			p.Value = value;
		}
		float Get(int id) { Parameter p; return m_Parameters.TryGetValue(id, out p) ? p.Value : 0f; }

		// ---- states ----
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			// The state switches at once, and its normalizedTime never advances; in Unity, Play
			// takes effect on the Animator's next update.
			LayerState s = Layer(layer < 0 ? 0 : layer);
			s.Name = stateName;
			s.ShortNameHash = StringToHash(stateName);
			// A dotted name gives both hashes the hash of the whole name, while in Unity
			// shortNameHash is the hash of the state's own name.
			s.FullPathHash = stateName.Contains(".") ? s.ShortNameHash : StringToHash("Base Layer." + stateName);
			s.NormalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			LayerState s = Layer(layer < 0 ? 0 : layer);
			// Any hash is taken as the new state, while Unity warns and keeps the current state
			// when the hash names none.
			if (stateNameHash != s.FullPathHash && stateNameHash != s.ShortNameHash)
			{
				string name;
				lock (s_HashNames) s_HashNames.TryGetValue(stateNameHash, out name);
				s.Name = name;
				s.FullPathHash = stateNameHash;
				s.ShortNameHash = stateNameHash;
			}
			s.NormalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}
		/// <summary>
		/// Does nothing in this stub.
		/// </summary>
		public void StopPlayback() { }
		/// <summary>No transitions run here.</summary>
		public bool IsInTransition(int layerIndex) { return false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			LayerState s = Layer(layerIndex);
			return new AnimatorStateInfo
			{
				fullPathHash = s.FullPathHash,
				shortNameHash = s.ShortNameHash,
				normalizedTime = s.NormalizedTime
			};
		}

		/// <summary>The controller's clip named like the current state, if any.</summary>
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimationClip clip = CurrentClip(Layer(layerIndex));
			return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };
		}

		LayerState Layer(int index)
		{
			LayerState s;
			if (!m_Layers.TryGetValue(index, out s)) { s = new LayerState(); m_Layers.Add(index, s); }
			return s;
		}

		AnimationClip CurrentClip(LayerState s)
		{
			if (runtimeAnimatorController == null || s.Name == null) return null;
			foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
				if (clip != null && clip.name == s.Name) return clip;
			return null;
		}
	}
}
