// Stand-in for Unity's Debug: log lines go to Console.Out, warnings and errors prefixed.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		private static readonly object s_Lock = new object();

		public static void Log(object message) { Write(null, message); }
		/// <summary>
		/// The context argument is ignored here, unlike Unity, which uses it to select that object
		/// from the Editor console.
		/// </summary>
		public static void Log(object message, Object context) { Write(null, message); }
		public static void LogWarning(object message) { Write("[Warning] ", message); }
		public static void LogWarning(object message, Object context) { Write("[Warning] ", message); }
		public static void LogError(object message) { Write("[Error] ", message); }
		public static void LogError(object message, Object context) { Write("[Error] ", message); }

		public static void LogException(Exception exception)
		{
			Write("[Exception] ", exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		private static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (s_Lock)
			{
				Console.Out.WriteLine(prefix == null ? text : prefix + text);
			}
		}
	}
}
