using System;
using System.Linq;
using ScenePlayer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>A new run of the player for each test: a new phone, nothing saved, the scene asked for.</summary>
	public abstract class Play
	{
		protected Play()
		{
			StandIn.Print = false;
			StandIn.PrefsFile = null;
			Host.Reset();
			Scenes.Register();
		}

		/// <summary>Loads the scene as the player's start does.</summary>
		protected static void Start(string scene = "Top")
		{
			Host.Start(scene);
		}

		/// <summary>Runs the player's commands; returns what the last one showed.</summary>
		protected static string Do(params string[] commands)
		{
			string output = null;
			foreach (var command in commands) output = Commands.Run(command);
			return output;
		}

		protected static string Screen() { return Commands.Screen(); }

		/// <summary>Whether a call that reached the phone or an SDK contains the text.</summary>
		protected static bool Called(string text) { return StandIn.Calls.Any(c => c.Contains(text)); }

		protected static void NoExceptions()
		{
			Assert.Empty(StandIn.Logs.Where(l => l.StartsWith("[exception]")));
		}
	}
}
