// Stand-in for Unity's particle systems: play state and module settings are kept (modules write through to their system); no particles are simulated.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public partial class ParticleSystem : Component
	{
		public partial struct MinMaxCurve
		{
			public float constantMax { get; set; }
			public float constant { get { return constantMax; } set { constantMax = value; } }

			public MinMaxCurve(float constant) : this() { constantMax = constant; }
			/// <summary>
			/// The min argument is dropped, so the curve holds only max. Unity keeps both values as
			/// constantMin and constantMax and switches the curve to its two-constants mode.
			/// </summary>
			public MinMaxCurve(float min, float max) : this() { constantMax = max; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public partial struct Burst
		{
			public MinMaxCurve count { get; set; }

			/// <summary>
			/// The time argument is dropped and only count is stored. Unity's Burst keeps time as
			/// the point in the cycle at which the burst fires.
			/// </summary>
			public Burst(float time, short count) : this() { this.count = count; }
		}

		/// <summary>The settings behind all modules of one system.</summary>
		public sealed partial class StandInSettings
		{
			public float duration = 5f;
			public MinMaxCurve startLifetime = 5f;
			public MinMaxCurve startSpeed = 5f;
			public MinMaxCurve startRotationX, startRotationY, startRotationZ;
			public bool emissionEnabled = true;
			public MinMaxCurve rateOverTime = 10f;
			public readonly List<Burst> bursts = new List<Burst>();
			public float radius = 1f;
			public Vector3 shapeScale = Vector3.one;
			public Vector3 shapePosition;
			public MinMaxCurve velocityX, velocityY, velocityZ;
			public bool collisionEnabled;
		}

		public partial struct MainModule
		{
			readonly StandInSettings s;
			public MainModule(StandInSettings settings) { s = settings; }

			public float duration { get { return s.duration; } set { s.duration = value; } }
			public MinMaxCurve startLifetime { get { return s.startLifetime; } set { s.startLifetime = value; } }
			/// <summary>The constant of the start lifetime (a constant curve is assumed).</summary>
			public float startLifetimeMultiplier { get { return s.startLifetime.constant; } set { MinMaxCurve c = s.startLifetime; c.constant = value; s.startLifetime = c; } }
			/// <summary>The constant of the start speed (a constant curve is assumed).</summary>
			public float startSpeedMultiplier { get { return s.startSpeed.constant; } set { MinMaxCurve c = s.startSpeed; c.constant = value; s.startSpeed = c; } }
			public MinMaxCurve startRotationX { get { return s.startRotationX; } set { s.startRotationX = value; } }
			public MinMaxCurve startRotationY { get { return s.startRotationY; } set { s.startRotationY = value; } }
			public MinMaxCurve startRotationZ { get { return s.startRotationZ; } set { s.startRotationZ = value; } }
		}

		public partial struct EmissionModule
		{
			readonly StandInSettings s;
			public EmissionModule(StandInSettings settings) { s = settings; }

			public bool enabled { get { return s.emissionEnabled; } set { s.emissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get { return s.rateOverTime; } set { s.rateOverTime = value; } }
			/// <summary>Setting it drops or adds (default) bursts.</summary>
			public int burstCount
			{
				get { return s.bursts.Count; }
				set
				{
					if (value < s.bursts.Count) s.bursts.RemoveRange(value, s.bursts.Count - value);
					while (s.bursts.Count < value) s.bursts.Add(new Burst(0f, 30));
				}
			}
			/// <summary>The burst at index (a default burst when there is none yet).</summary>
			public Burst GetBurst(int index) { return index >= 0 && index < s.bursts.Count ? s.bursts[index] : new Burst(0f, 30); }
			public void SetBurst(int index, Burst burst)
			{
				if (index >= s.bursts.Count) burstCount = index + 1;
				s.bursts[index] = burst;
			}
		}

		public partial struct ShapeModule
		{
			readonly StandInSettings s;
			public ShapeModule(StandInSettings settings) { s = settings; }

			public float radius { get { return s.radius; } set { s.radius = value; } }
			public Vector3 scale { get { return s.shapeScale; } set { s.shapeScale = value; } }
			public Vector3 position { get { return s.shapePosition; } set { s.shapePosition = value; } }
		}

		public partial struct VelocityOverLifetimeModule
		{
			readonly StandInSettings s;
			public VelocityOverLifetimeModule(StandInSettings settings) { s = settings; }

			public MinMaxCurve x { get { return s.velocityX; } set { s.velocityX = value; } }
			public MinMaxCurve y { get { return s.velocityY; } set { s.velocityY = value; } }
			public MinMaxCurve z { get { return s.velocityZ; } set { s.velocityZ = value; } }
		}

		public partial struct CollisionModule
		{
			readonly StandInSettings s;
			public CollisionModule(StandInSettings settings) { s = settings; }

			public bool enabled { get { return s.collisionEnabled; } set { s.collisionEnabled = value; } }
		}

		readonly StandInSettings m_Settings = new StandInSettings();
		bool m_Playing, m_Paused;

		public MainModule main { get { return new MainModule(m_Settings); } }
		public EmissionModule emission { get { return new EmissionModule(m_Settings); } }
		public ShapeModule shape { get { return new ShapeModule(m_Settings); } }
		public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(m_Settings); } }
		public CollisionModule collision { get { return new CollisionModule(m_Settings); } }

		public bool isPlaying { get { return m_Playing; } }
		public bool isPaused { get { return m_Paused; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) { p.m_Playing = true; p.m_Paused = false; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) if (p.m_Playing) { p.m_Playing = false; p.m_Paused = true; } }
		public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
		/// <summary>
		/// stopBehavior is ignored: both values only clear the play and pause flags here. In Unity,
		/// StopEmittingAndClear also removes the particles that are alive, while StopEmitting lets
		/// them finish their lifetime.
		/// </summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			foreach (ParticleSystem p in Targets(withChildren)) { p.m_Playing = false; p.m_Paused = false; }
		}

		IEnumerable<ParticleSystem> Targets(bool withChildren)
		{
			return withChildren && gameObject != null ? (IEnumerable<ParticleSystem>)GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}

	public partial class ParticleSystemRenderer : Renderer { }

	public partial class ParticleSystemForceField : Behaviour
	{
		public ParticleSystem.MinMaxCurve directionY { get; set; }
	}
}
