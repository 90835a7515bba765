// Stands in for UnityEngine.Debug: writes to standard output and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{

		static void Write(string prefix, object message, LogType type, string trace = "")
		{
			string text = message?.ToString() ?? "Null";
			Console.WriteLine(prefix + text + (trace == "" ? "" : "\n" + trace));
			Application.RaiseLog(text, trace, type);
		}

		public static void Log(object message) => Write("", message, LogType.Log);
		public static void Log(object message, Object context) => Write("", message, LogType.Log);
		public static void LogWarning(object message) => Write("Warning: ", message, LogType.Warning);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message, LogType.Warning);
		public static void LogError(object message) => Write("Error: ", message, LogType.Error);
		public static void LogError(object message, Object context) => Write("Error: ", message, LogType.Error);
		public static void LogException(Exception exception) => Write("Exception: ", exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
		public static void LogException(Exception exception, Object context) => LogException(exception);
		/// <summary>
		/// Does nothing in this stub, unlike Unity, where Debug.Break pauses the Editor.
		/// </summary>
		public static void Break() { }
	}
}
