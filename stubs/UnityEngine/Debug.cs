// Stand-in for UnityEngine's Debug: log lines to the console, passed on to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		[ThreadStatic] static bool inHandler;

		public static void Log(object message) { Write(LogType.Log, message, null); }
		/// <summary>
		/// The context object is ignored in this stub, while Unity links the logged message to that
		/// object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, Environment.StackTrace); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, Environment.StackTrace); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, (exception.StackTrace ?? "")
			+ (exception.InnerException != null ? Environment.NewLine + "---> " + exception.InnerException : "")); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			string line = type == LogType.Log ? text : type + ": " + text;
			if (type == LogType.Error || type == LogType.Exception) Console.Error.WriteLine(line + (stackTrace != null ? Environment.NewLine + stackTrace : ""));
			else Console.WriteLine(line);
			if (inHandler) return;
			inHandler = true;
			try { Application.OnLog(text, stackTrace ?? "", type); }
			finally { inHandler = false; }
		}
	}
}
