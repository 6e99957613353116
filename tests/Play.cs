using System;
using System.IO;
using System.Linq;
using ScenePlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>A new run of the player for each test: a new phone, nothing saved, the scene asked for.</summary>
	public abstract class Play : IDisposable
	{
		/// <summary>The input that clears every stage: up to the right through both mice, back onto the start.</summary>
		protected static readonly string[] ClearStage = { "touch 900 960", "wait 0.4", "touch 100 960", "wait 0.05", "release", "wait 1.5" };

		string server;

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

		protected static int Count(string text) { return StandIn.Calls.Count(c => c.Contains(text)); }

		protected static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

		protected static string Sprite(string name) { var sprite = GameObject.Find(name).GetComponent<Image>().sprite; return sprite == null ? null : sprite.name; }

		/// <summary>A copy of the servers' folder with the file given added, standing in for the servers from now on.</summary>
		protected void Server(string path, string text)
		{
			server = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));
			foreach (var file in Directory.GetFiles(StandIn.ServerFolder, "*", SearchOption.AllDirectories))
			{
				var to = Path.Combine(server, file.Substring(StandIn.ServerFolder.Length).TrimStart('/'));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(file, to);
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(server, path)));
			File.WriteAllText(Path.Combine(server, path), text);
			StandIn.ServerFolder = server;
		}

		public void Dispose()
		{
			if (server != null) Directory.Delete(server, true);
		}

		protected static void NoExceptions()
		{
			Assert.DoesNotContain(StandIn.Logs, l => l.StartsWith("[exception]"));
		}
	}
}
