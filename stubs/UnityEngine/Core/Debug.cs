// Stands in for UnityEngine.Debug: writes to standard output and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild => true;

		static void Write(string prefix, object message, LogType type, string trace = "")
		{
			string text = message?.ToString() ?? "Null";
			Console.WriteLine(prefix + text);
			Application.RaiseLog(text, trace, type);
		}

		public static void Log(object message) => Write("", message, LogType.Log);
		public static void Log(object message, Object context) => Write("", message, LogType.Log);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args), LogType.Log);
		public static void LogWarning(object message) => Write("Warning: ", message, LogType.Warning);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message, LogType.Warning);
		public static void LogError(object message) => Write("Error: ", message, LogType.Error);
		public static void LogError(object message, Object context) => Write("Error: ", message, LogType.Error);
		public static void LogException(Exception exception) => Write("Exception: ", exception, LogType.Exception, exception.StackTrace ?? "");
		public static void LogException(Exception exception, Object context) => LogException(exception);
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
