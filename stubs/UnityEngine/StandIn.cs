// Stand-in, not Unity: the settings of the engine, phone and SDK stand-ins, and what they record.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Settings (from the environment, or set by the host and the tests) and records of the stand-ins.
	/// </summary>
	public static class StandIn
	{
		/// <summary>Folder of the program: Resources/ and server/ lie beside it.</summary>
		public static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>STANDIN_PREFS: the file PlayerPrefs is loaded from and saved to (none: memory only).</summary>
		public static string PrefsFile = Environment.GetEnvironmentVariable("STANDIN_PREFS");

		/// <summary>STANDIN_SERVER: the folder that stands in for the servers WWW calls.</summary>
		public static string ServerFolder;

		/// <summary>STANDIN_LOBI_REC=0: the phone can't record with Lobi.</summary>
		public static bool LobiRecSupported;

		static StandIn() { Reset(); }

		/// <summary>Every call that reached the phone (AndroidJavaClass) or an SDK stand-in.</summary>
		public static readonly List<string> Calls = new List<string>();

		/// <summary>Everything logged through Debug, and the exceptions of script calls.</summary>
		public static readonly List<string> Logs = new List<string>();

		/// <summary>Whether the output is printed (the player does, the tests don't).</summary>
		public static bool Print = true;

		static readonly List<Action> later = new List<Action>();

		/// <summary>Records a call that reached the phone or an SDK stand-in.</summary>
		public static void Record(string call)
		{
			Calls.Add(call);
			if (Print) Console.WriteLine("[call] " + call);
		}

		internal static void Log(string line)
		{
			Logs.Add(line);
			if (Print) Console.WriteLine(line);
		}

		/// <summary>Runs the action at the start of the next frame, as an answer from the phone's side would arrive.</summary>
		public static void Later(Action action)
		{
			later.Add(action);
		}

		internal static void RunLater()
		{
			var now = later.ToArray();
			later.Clear();
			foreach (var action in now) Host.Invoke(action);
		}

		/// <summary>Clears the records and takes the settings (but the prefs file) from the environment again.</summary>
		internal static void Reset()
		{
			ServerFolder = Environment.GetEnvironmentVariable("STANDIN_SERVER") ?? Path.Combine(BaseDir, "server");
			LobiRecSupported = Environment.GetEnvironmentVariable("STANDIN_LOBI_REC") != "0";
			Calls.Clear();
			Logs.Clear();
			later.Clear();
		}
	}
}
