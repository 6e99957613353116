// The host's part of Unity: loads the game's scenes and plays them with commands from standard input.
using System;
using UnityEngine;

namespace ScenePlayer
{
	static class Program
	{
		static int Main(string[] args)
		{
			Console.OutputEncoding = new System.Text.UTF8Encoding(false);
			Scenes.Register();
			Host.Start(args.Length > 0 ? args[0] : "Top");
			string line;
			while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			{
				var output = Commands.Run(line);
				if (output != null) Console.Write(output);
			}
			PlayerPrefs.Save();
			return 0;
		}
	}
}
