// Stand-in for Unity's Debug: messages go to the console and are kept for reading; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Debug {
		// stand-in: every message logged since the last reset, warnings and errors prefixed "Warning: " and "Error: "
		public static readonly List<string> logged = new List<string>();

		public static void Log(object message, Object context = null) { write(text(message)); }
		public static void LogWarning(object message, Object context = null) { write("Warning: " + text(message)); }
		public static void LogError(object message) { write("Error: " + text(message)); }
		public static void LogException(Exception exception) { write("Error: " + exception); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		static string text(object message) { return message == null ? "Null" : message.ToString(); }

		static void write(string line) {
			logged.Add(line);
			Console.WriteLine(line);
		}

		internal static void resetState() { logged.Clear(); }
	}
}
