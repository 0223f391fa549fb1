// Stand-in for UnityEngine.Debug: logs to the console and to Application.logMessageReceived; drawing is a no-op.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public partial class Debug
	{
		static bool s_IsDebugBuild = true;
		/// <summary>Settable by the host (stand-in); true by default.</summary>
		public static bool isDebugBuild { get { return s_IsDebugBuild; } set { s_IsDebugBuild = value; } }

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		/// <summary>
		/// Context is ignored; Unity highlights it when the Console message is clicked.
		/// </summary>
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			lock (UnityHost.Exceptions) UnityHost.Exceptions.Add(exception);
			var trace = exception.StackTrace ?? "";
			int cut = trace.IndexOf("   at System.Reflection.", StringComparison.Ordinal); // the stand-in's reflection call of the message
			if (cut > 0) trace = trace.Substring(0, cut).TrimEnd();
			UnityHost.StandInLog(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, trace);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		static void Write(LogType type, object message)
		{
			// Log and Warning get no trace here, though Unity records one by default.
			var trace = type == LogType.Log || type == LogType.Warning ? "" : new System.Diagnostics.StackTrace(2, false).ToString();
			UnityHost.StandInLog(type, message == null ? "Null" : message.ToString(), trace);
		}
	}
}
