// The player's commands: what a person does to the phone, and what the phone's Java side sends back.
using System.Globalization;
using System.Linq;
using System.Text;
using Nyancopter;
using UnityEngine;
using UnityEngine.UI;

namespace ScenePlayer
{
	public static class Commands
	{
		/// <summary>Runs one command line; returns what it shows (the screen, or why nothing happened).</summary>
		public static string Run(string line)
		{
			var words = line.Trim().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return null;
			var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : 0f).ToArray();
			switch (words[0])
			{
				case "tap":
					if (words.Length < 2 || Covered(GameObject.Find(words[1])) || !Host.Tap(words[1])) return "nothing to tap: " + line + "\n";
					break;
				case "touch":
					if (numbers.Length < 2) return "touch X Y [X2 Y2]\n";
					Input.SetFingers(Enumerable.Range(0, numbers.Length / 2).Select(i => new Vector2(numbers[2 * i], numbers[2 * i + 1])).ToArray());
					break;
				case "release":
					Input.SetFingers();
					break;
				case "key":
					if (words.Length < 2 || words[1] != "escape") return "key escape\n";
					Input.PressKey(KeyCode.Escape);
					break;
				case "wait":
					Host.Run(numbers.FirstOrDefault());
					return null;
				case "pause":
				case "resume":
					Host.Broadcast("OnApplicationPause", words[0] == "pause");
					break;
				case "send":
					var target = words.Length > 2 ? GameObject.Find(words[1]) : null;
					if (target == null) return "nobody to send to: " + line + "\n";
					target.SendMessage(words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
					break;
				case "screen":
					return Screen();
				default:
					return "unknown command: " + line + "\n";
			}
			Host.Frame();
			return null;
		}

		/// <summary>
		/// Whether the loading screen or an open dialog lies over the object: an active object named
		/// Dialog… covers the other children of its parent, the whole scene when it is at the root.
		/// </summary>
		static bool Covered(GameObject go)
		{
			if (go == null) return false;
			if (GameObject.Find(GameManager.Instance.LoadingPrefab.name + "(Clone)") != null) return true;
			return Host.Objects.Any(d => d.name.StartsWith("Dialog") && d.activeInHierarchy && !Within(go, d.transform) && (d.transform.parent == null || Within(go, d.transform.parent)));
		}

		static bool Within(GameObject go, Transform holder)
		{
			for (var t = go.transform; t != null; t = t.parent) if (t == holder) return true;
			return false;
		}

		/// <summary>The scene as text: its frame rate, each active object with a text, a sprite or a button (and the dialogs), the music playing, and in a stage the cat.</summary>
		public static string Screen()
		{
			var text = new StringBuilder("== " + Application.loadedLevelName + " (" + Application.targetFrameRate + " fps)\n");
			foreach (var go in Host.Objects.Where(o => o.transform.parent == null)) Describe(go, 0, text);
			foreach (var source in Host.Objects.SelectMany(o => o.GetComponents<AudioSource>()).Where(a => a.isPlaying && a.gameObject.activeInHierarchy))
			{
				text.AppendFormat("playing {0}\n", source.clip.name);
			}
			var controller = GameObject.Find("GameController");
			var cat = controller == null ? null : controller.GetComponent<GameController>().Player;
			if (cat != null)
			{
				text.AppendFormat("cat {0} state={1} animation={2}\n", cat.transform.position, controller.GetComponent<GameController>().State, cat.GetComponent<Animator>().playing);
			}
			return text.ToString();
		}

		static void Describe(GameObject go, int depth, StringBuilder text)
		{
			if (!go.activeInHierarchy) return;
			var line = new StringBuilder();
			var label = go.GetComponent<Text>();
			if (label != null && label.text != "") line.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
			var image = go.GetComponent<Image>();
			if (image != null && image.sprite != null) line.Append(" [").Append(image.sprite.name).Append(']');
			var button = go.GetComponent<Button>();
			if (button != null) line.Append(button.interactable ? " (button)" : " (button, off)");
			if (line.Length > 0 || go.name.StartsWith("Dialog"))
			{
				text.Append(' ', depth * 2).Append(go.name).Append(line).Append('\n');
				depth++;
			}
			for (int i = 0; i < go.transform.childCount; i++) Describe(go.transform.GetChild(i).gameObject, depth, text);
		}
	}
}
