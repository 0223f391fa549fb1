// Stand-in for UnityEngine.Playables and UnityEngine.Timeline: directors keep their play state and raise played/stopped; script playables create and clone their behaviours; no timeline is evaluated.
using System;

namespace UnityEngine
{
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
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

    public interface IPlayableBehaviour
    {
        void OnPlayableCreate(Playable playable);
    }

    public partial struct FrameData
    {
        public enum EvaluationType { Evaluate = 0, Playback = 1 }
        public float deltaTime { get; set; }
        public EvaluationType evaluationType { get; set; }
    }

    /// <summary>The state behind a playable: its graph, behaviour, time and duration.</summary>
    public sealed partial class PlayableHandle
    {
        public PlayableGraph graph;
        public object behaviour;
        public double time;
        public double duration = double.MaxValue;
    }

    public partial struct Playable : IEquatable<Playable>
    {
        private readonly PlayableHandle m_Handle;
        public Playable(PlayableHandle handle) { m_Handle = handle; }

        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            // inputCount is ignored, so the playable has no inputs. Unity's Playable.Create gives
            // it that many input ports.
            return new Playable(new PlayableHandle { graph = graph });
        }

        public PlayableGraph GetGraph() { return m_Handle != null ? m_Handle.graph : default(PlayableGraph); }
        public double GetTime() { return m_Handle != null ? m_Handle.time : 0; }
        public double GetDuration() { return m_Handle != null ? m_Handle.duration : 0; }

        public bool Equals(Playable other) { return m_Handle == other.m_Handle; }
    }

    public partial struct ScriptPlayable<T> : IEquatable<ScriptPlayable<T>> where T : class, IPlayableBehaviour, new()
    {
        private readonly PlayableHandle m_Handle;
        private ScriptPlayable(PlayableHandle handle) { m_Handle = handle; }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return Create(graph, null, inputCount);
        }

        /// <summary>The behaviour is a copy of the template (a new T without one); its OnPlayableCreate runs.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T behaviour = template == null ? new T() : (template is ICloneable c ? (T)c.Clone() : template);
            ScriptPlayable<T> playable = new ScriptPlayable<T>(new PlayableHandle { graph = graph, behaviour = behaviour });
            behaviour.OnPlayableCreate(playable);
            return playable;
        }

        public T GetBehaviour() { return m_Handle != null ? m_Handle.behaviour as T : null; }

        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable(playable.m_Handle); }

        public bool Equals(ScriptPlayable<T> other) { return m_Handle == other.m_Handle; }
    }

    public partial struct PlayableGraph
    {
        private readonly IExposedPropertyTable m_Resolver;
        public IExposedPropertyTable GetResolver() { return m_Resolver; }
    }

    public abstract partial class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public virtual object Clone() { return MemberwiseClone(); }
    }

    public abstract partial class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    /// <summary>Keeps its asset and play state; no exposed references exist and no timeline is evaluated.</summary>
    public partial class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        [SerializeField] private PlayableAsset m_PlayableAsset;
        [SerializeField] private bool m_PlayOnAwake = true;
        private PlayState m_State = PlayState.Paused;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> stopped;

        public void Play()
        {
            if (m_State == PlayState.Playing) return;
            m_State = PlayState.Playing;
            played?.Invoke(this);
        }

        public void Stop()
        {
            bool wasPlaying = m_State == PlayState.Playing;
            m_State = PlayState.Paused;
            if (wasPlaying) stopped?.Invoke(this);
        }

        public Object GetReferenceValue(string id, out bool idValid)
        {
            // Because no reference is ever valid, ExposedReference.Resolve given this director
            // always falls back to defaultValue. Unity's director returns the references set on
            // it.
            idValid = false;
            return null;
        }

        protected virtual void Awake()
        {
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
    }

    public interface IPropertyCollector
    {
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
        /// <summary>
        /// The color is dropped. Unity's attribute keeps it so the editor can tint the track.
        /// </summary>
        public TrackColorAttribute(float r, float g, float b) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public partial class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class TrackBindingTypeAttribute : Attribute
    {
        /// <summary>
        /// The type is not kept here. Unity's attribute stores it in its type field.
        /// </summary>
        public TrackBindingTypeAttribute(Type type) { }
    }
}
