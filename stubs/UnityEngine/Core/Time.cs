// Stand-in for UnityEngine.Time: advanced by the stand-in's frame loop in fixed steps (1/60 s), timeScale honoured.
namespace UnityEngine
{
	public partial class Time
	{
		/// <summary>Stand-in only: the real length of one frame of the loop.</summary>
		public const float StandInFrameStep = 1f / 60f;

		static float s_TimeScale = 1f, s_FixedDeltaTime = 0.02f, s_MaximumDeltaTime = 1f / 3f;
		static bool s_InFixedStep;

		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedUnscaledDeltaTime { get { return s_FixedDeltaTime; } }
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
		public static int captureFramerate { get; set; }

		static float s_DeltaTime, s_LevelLoadTime;
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = System.Math.Max(0.0001f, value); } }
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { if (value < 0f) { Debug.LogError("Time.timeScale can't be negative"); return; } s_TimeScale = value; }
		}

		// ---- stand-in only: driven by UnityHost ----
		/// <summary>Advances the clocks by one frame.</summary>
		public static void StandInAdvanceFrame()
		{
			float step = captureFramerate > 0 ? 1f / captureFramerate : StandInFrameStep;
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			realtimeSinceStartup += step;
			s_DeltaTime = System.Math.Min(step, s_MaximumDeltaTime) * s_TimeScale;
			time += s_DeltaTime;
		}

		/// <summary>Advances fixedTime by one fixed step if it is due; true when a FixedUpdate step should run.</summary>
		public static bool StandInBeginFixedStep()
		{
			if (s_TimeScale <= 0f || fixedTime + s_FixedDeltaTime > time + 1e-5f) return false;
			fixedTime += s_FixedDeltaTime;
			s_InFixedStep = true;
			return true;
		}

		public static void StandInEndFixedStep() { s_InFixedStep = false; }
		public static void StandInLevelLoaded() { s_LevelLoadTime = time; }

		public static void StandInReset()
		{
			time = unscaledTime = realtimeSinceStartup = fixedTime = 0f;
			s_DeltaTime = unscaledDeltaTime = s_LevelLoadTime = 0f;
			frameCount = 0; captureFramerate = 0; s_InFixedStep = false;
			s_TimeScale = 1f; s_FixedDeltaTime = 0.02f; s_MaximumDeltaTime = 1f / 3f;
		}
	}
}
