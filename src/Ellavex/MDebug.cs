/*
 * Routes game logging to Unity's console. Each public call tags its message with a level and, for
 * the colour calls, a hex colour, and write drops anything below the level set by SetLogLevel. In
 * rgbLevel format the text is wrapped in a colour tag and prefixed with a one-letter level; in
 * plain format it goes out without either. The level and format are static, so one setting applies
 * to every caller.
 */
using UnityEngine;

namespace Ellavex
{
	/// <summary>
	/// Logging through UnityEngine.Debug, filtered by level. Colour logs are debug level, Log is
	/// info level; rgbLevel wraps colour logs in rich-text colour tags and prefixes the level.
	/// </summary>
	public class MDebug
	{
		/// <summary>
		/// VERBOSE and debug share the value 0, so they are the same level for filtering and
		/// naming.
		/// </summary>
		public enum LogLevel { VERBOSE = 0, debug = 0, info = 1, WARNING = 2, error = 3 }
		public enum LogFormat { plain, rgbLevel }

		/// <summary>
		/// Starts at info, so the colour calls, which log at debug, print nothing until SetLogLevel
		/// lowers it.
		/// </summary>
		static LogLevel currentLevel = LogLevel.info;
		static LogFormat currentFormat = LogFormat.plain;
		/// <summary>
		/// Indexed by the level's number: 0 gives D and 3 gives E.
		/// </summary>
		static readonly string[] levelNames = { "D", "I", "W", "E" };

		protected MDebug() {}

		public static void SetLogLevel(LogLevel level) { currentLevel = level; }
		public static void SetLogFormat(LogFormat format) { currentFormat = format; }

		public static void Log(object message, Object context = null) { write(LogLevel.info, null, message, context); }
		public static void LogWarning(object message, Object context = null) { write(LogLevel.WARNING, null, message, context); }
		public static void LogError(object message, Object context = null) { write(LogLevel.error, null, message, context); }
		public static void LogGreen(object message, Object context = null) { write(LogLevel.debug, "00ff00", message, context); }
		public static void LogBlue(object message, Object context = null) { write(LogLevel.debug, "3399ff", message, context); }
		public static void LogRed(object message, Object context = null) { write(LogLevel.debug, "ff3333", message, context); }
		public static void LogYellow(object message, Object context = null) { write(LogLevel.debug, "ffff00", message, context); }
		public static void LogPink(object message, Object context = null) { write(LogLevel.debug, "ff88cc", message, context); }
		public static void LogSeaFoam(object message, Object context = null) { write(LogLevel.debug, "66ffcc", message, context); }
		public static void LogChatreuse(object message, Object context = null) { write(LogLevel.debug, "7fff00", message, context); }
		public static void LogLtBlue(object message, Object context = null) { write(LogLevel.debug, "99ccff", message, context); }
		public static void LogPurple(object message, Object context = null) { write(LogLevel.debug, "9933ff", message, context); }
		public static void LogCarnation(object message, Object context = null) { write(LogLevel.debug, "f95a61", message, context); }

		static void write(LogLevel level, string colour, object message, Object context)
		{
			// Example: with the level at WARNING (2), Log at info (1) returns here, while LogError
			// (3) passes.
			if (level < currentLevel) return;
			string text = message == null ? "Null" : message.ToString();
			if (currentFormat == LogFormat.rgbLevel) {
				if (colour != null) text = "<color=#" + colour + ">" + text + "</color>";
				text = "[" + levelNames[(int)level] + "] " + text;
			}
			if (level == LogLevel.error) UnityEngine.Debug.LogError(text, context);
			else if (level == LogLevel.WARNING) UnityEngine.Debug.LogWarning(text, context);
			else UnityEngine.Debug.Log(text, context);
		}
	}
}
