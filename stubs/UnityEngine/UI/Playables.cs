// Stand-in for UnityEngine.Playables and UnityEngine.Timeline: directors keep their play state and raise played/stopped/paused; script playables create and clone their behaviours; no timeline is evaluated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public interface IExposedPropertyTable
    {
        void SetReferenceValue(string id, Object value);
        Object GetReferenceValue(string id, out bool idValid);
        void ClearReferenceValue(string id);
    }

    [Serializable]
    public partial struct ExposedReference<T> where T : Object
    {
        [SerializeField] public string exposedName;
        [SerializeField] public Object defaultValue;

        /// <summary>The object the resolver (the director) holds under exposedName, else defaultValue.</summary>
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null && !string.IsNullOrEmpty(exposedName))
            {
                bool valid;
                Object value = resolver.GetReferenceValue(exposedName, out valid);
                if (valid) return value as T;
            }
            return defaultValue as T;
        }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1, Delayed = 2 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }

    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }

    public partial struct FrameData
    {
        public enum EvaluationType { Evaluate = 0, Playback = 1 }
        public float deltaTime { get; set; }
        public float weight { get; set; }
        public EvaluationType evaluationType { get; set; }
    }

    /// <summary>The state behind a playable: its graph, behaviour, time and duration.</summary>
    public sealed partial class PlayableHandle
    {
        public PlayableGraph graph;
        public object behaviour;
        public int inputCount;
        public double time;
        public double duration = double.MaxValue;
    }

    public partial struct Playable : IEquatable<Playable>
    {
        private readonly PlayableHandle m_Handle;
        public Playable(PlayableHandle handle) { m_Handle = handle; }

        public static Playable Null { get { return new Playable(null); } }
        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            return new Playable(new PlayableHandle { graph = graph, inputCount = inputCount });
        }

        public PlayableHandle GetHandle() { return m_Handle; }
        public bool IsNull() { return m_Handle == null; }
        public bool IsValid() { return m_Handle != null; }
        public PlayableGraph GetGraph() { return m_Handle != null ? m_Handle.graph : default(PlayableGraph); }
        public double GetTime() { return m_Handle != null ? m_Handle.time : 0; }
        public void SetTime(double value) { if (m_Handle != null) m_Handle.time = value; }
        public double GetDuration() { return m_Handle != null ? m_Handle.duration : 0; }
        public void SetDuration(double value) { if (m_Handle != null) m_Handle.duration = value; }
        public int GetInputCount() { return m_Handle != null ? m_Handle.inputCount : 0; }

        public bool Equals(Playable other) { return m_Handle == other.m_Handle; }
    }

    public partial struct ScriptPlayable<T> : IEquatable<ScriptPlayable<T>> where T : class, IPlayableBehaviour, new()
    {
        private readonly PlayableHandle m_Handle;
        private ScriptPlayable(PlayableHandle handle) { m_Handle = handle; }

        public static ScriptPlayable<T> Null { get { return new ScriptPlayable<T>(null); } }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return Create(graph, null, inputCount);
        }

        /// <summary>The behaviour is a copy of the template (a new T without one); its OnPlayableCreate runs.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T behaviour = template == null ? new T() : (template is ICloneable c ? (T)c.Clone() : template);
            ScriptPlayable<T> playable = new ScriptPlayable<T>(new PlayableHandle { graph = graph, behaviour = behaviour, inputCount = inputCount });
            behaviour.OnPlayableCreate(playable);
            return playable;
        }

        public T GetBehaviour() { return m_Handle != null ? m_Handle.behaviour as T : null; }
        public PlayableHandle GetHandle() { return m_Handle; }
        public PlayableGraph GetGraph() { return m_Handle != null ? m_Handle.graph : default(PlayableGraph); }
        public double GetTime() { return m_Handle != null ? m_Handle.time : 0; }
        public double GetDuration() { return m_Handle != null ? m_Handle.duration : 0; }
        public int GetInputCount() { return m_Handle != null ? m_Handle.inputCount : 0; }

        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable(playable.m_Handle); }
        public static explicit operator ScriptPlayable<T>(Playable playable) { return new ScriptPlayable<T>(playable.GetHandle()); }

        public bool Equals(ScriptPlayable<T> other) { return m_Handle == other.m_Handle; }
    }

    public partial struct PlayableGraph
    {
        private readonly IExposedPropertyTable m_Resolver;
        public PlayableGraph(IExposedPropertyTable resolver) { m_Resolver = resolver; }
        public IExposedPropertyTable GetResolver() { return m_Resolver; }
    }

    public abstract partial class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public virtual object Clone() { return MemberwiseClone(); }
    }

    public abstract partial class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration { get { return double.MaxValue; } }
    }

    /// <summary>Keeps its asset, bindings, exposed references, time and play state; no timeline is evaluated.</summary>
    public partial class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        [SerializeField] private PlayableAsset m_PlayableAsset;
        [SerializeField] private DirectorWrapMode m_WrapMode = DirectorWrapMode.Hold;
        [SerializeField] private DirectorUpdateMode m_UpdateMode = DirectorUpdateMode.GameTime;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private double m_InitialTime;
        private readonly Dictionary<string, Object> m_ExposedReferences = new Dictionary<string, Object>();
        private readonly Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();
        private PlayState m_State = PlayState.Paused;
        private double m_Time;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset { get { return m_PlayableAsset; } set { m_PlayableAsset = value; } }
        public DirectorWrapMode extrapolationMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public DirectorUpdateMode timeUpdateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public double initialTime { get { return m_InitialTime; } set { m_InitialTime = value; } }
        public double time { get { return m_Time; } set { m_Time = value; } }
        public double duration { get { return m_PlayableAsset != null ? m_PlayableAsset.duration : 0; } }
        public PlayState state { get { return m_State; } }
        public PlayableGraph playableGraph { get { return new PlayableGraph(this); } }

        public void Play(PlayableAsset asset) { m_PlayableAsset = asset; Play(); }
        public void Play()
        {
            if (m_State == PlayState.Playing) return;
            m_State = PlayState.Playing;
            played?.Invoke(this);
        }

        public void Pause()
        {
            if (m_State != PlayState.Playing) return;
            m_State = PlayState.Paused;
            paused?.Invoke(this);
        }

        public void Resume() { Play(); }

        public void Stop()
        {
            bool wasPlaying = m_State == PlayState.Playing;
            m_State = PlayState.Paused;
            m_Time = m_InitialTime;
            if (wasPlaying) stopped?.Invoke(this);
        }

        public void Evaluate() { }

        public void SetGenericBinding(Object key, Object value) { if (key != null) m_Bindings[key] = value; }
        public Object GetGenericBinding(Object key) { Object v; return key != null && m_Bindings.TryGetValue(key, out v) ? v : null; }
        public void ClearGenericBinding(Object key) { if (key != null) m_Bindings.Remove(key); }

        public void SetReferenceValue(string id, Object value) { m_ExposedReferences[id] = value; }
        public Object GetReferenceValue(string id, out bool idValid)
        {
            Object v;
            idValid = m_ExposedReferences.TryGetValue(id, out v);
            return v;
        }
        public void ClearReferenceValue(string id) { m_ExposedReferences.Remove(id); }

        protected virtual void Awake()
        {
            m_Time = m_InitialTime;
            if (m_PlayOnAwake && m_PlayableAsset != null) Play();
        }
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    [Flags]
    public enum ClipCaps { None = 0, Looping = 1, Extrapolation = 2, ClipIn = 4, SpeedMultiplier = 8, Blending = 16, All = Looping | Extrapolation | ClipIn | SpeedMultiplier | Blending }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    public interface IPropertyCollector
    {
        void PushActiveGameObject(GameObject gameObject);
        void PopActiveGameObject();
        void AddFromName(string name);
        void AddFromName<T>(GameObject obj, string name) where T : Component;
    }

    public abstract partial class TrackAsset : PlayableAsset
    {
        // A track's playable is its mixer; there are no clips to mix here.
        public sealed override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            return CreateTrackMixer(graph, go, 0);
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }

        public virtual void GatherProperties(PlayableDirector director, IPropertyCollector driver) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { color = new Color(r, g, b); }
        public Color color { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public partial class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public readonly bool allowAutoCreate;
        public TrackClipTypeAttribute(Type clipClass) : this(clipClass, true) { }
        public TrackClipTypeAttribute(Type clipClass, bool allowAutoCreate) { inspectedType = clipClass; this.allowAutoCreate = allowAutoCreate; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public TrackBindingTypeAttribute(Type type) { this.type = type; }
    }
}
