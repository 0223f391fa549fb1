// Stand-in for UnityEngine.Application: platform and paths from the host (UnityHost), log events, Quit through the host; OpenURL opens nothing.
using System;
using System.Globalization;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
		LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PS4 = 25, XboxOne = 27,
		tvOS = 31, Switch = 32, Lumin = 33, Stadia = 34, CloudRendering = 35, GameCoreXboxSeries = 36, GameCoreXboxOne = 37, PS5 = 38,
		EmbeddedLinuxArm64 = 39, EmbeddedLinuxArm32 = 40, EmbeddedLinuxX64 = 41, EmbeddedLinuxX86 = 42, LinuxServer = 43, WindowsServer = 44, OSXServer = 45,
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
		English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18,
		Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26,
		Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34,
		Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
		Unknown = 42,
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;
		public static event Func<bool> wantsToQuit;
		public static event Action<bool> focusChanged;

		public static RuntimePlatform platform { get { return UnityHost.Platform; } }
		public static bool isEditor { get { return UnityHost.IsEditor; } }
		/// <summary>
		/// Always true here; Unity gives false in the editor outside Play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath { get { return UnityHost.PersistentDataPath; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		public static SystemLanguage systemLanguage
		{
			get
			{
				var c = CultureInfo.CurrentUICulture;
				if (c.Name.StartsWith("zh")) return c.Name.Contains("TW") || c.Name.Contains("HK") || c.Name.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				if (c.TwoLetterISOLanguageName == "iv") return SystemLanguage.English; // invariant culture: English text
				var neutral = c.IsNeutralCulture || c.Parent == CultureInfo.InvariantCulture ? c : c.Parent;
				SystemLanguage l;
				return Enum.TryParse(neutral.EnglishName.Split(' ')[0], out l) ? l : SystemLanguage.Unknown;
			}
		}

		public static void Quit() { UnityHost.StandInRequestQuit(); }
		/// <summary>Nothing is opened.</summary>
		public static void OpenURL(string url) { }

		// ---- stand-in only ----
		public static void StandInRaiseLog(string condition, string stackTrace, LogType type)
		{
			var h = logMessageReceived; if (h != null) h(condition, stackTrace, type);
			var t = logMessageReceivedThreaded; if (t != null) t(condition, stackTrace, type);
		}
		public static bool StandInWantsToQuit()
		{
			var h = wantsToQuit;
			if (h == null) return true;
			foreach (Func<bool> f in h.GetInvocationList()) if (!f()) return false;
			return true;
		}
		public static void StandInRaiseQuitting() { var h = quitting; if (h != null) h(); }
		/// <summary>UnityHost.Reset: events cleared, runtime values back to their defaults.</summary>
		public static void StandInReset()
		{
			StandInClearEvents();
			targetFrameRate = -1; runInBackground = false; backgroundLoadingPriority = ThreadPriority.BelowNormal;
		}
		public static void StandInClearEvents() { logMessageReceived = null; logMessageReceivedThreaded = null; quitting = null; wantsToQuit = null; focusChanged = null; }
	}
}
