// Stand-in, not Unity: time, input, screen, application, logs, saved values, resources, sound,
// downloads and the phone's Java side, with what the game uses of them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			time += deltaTime;
		}

		internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1f; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>Touches and keys, as the host sets them.</summary>
	public static class Input
	{
		static Vector2[] fingers = new Vector2[0];
		static Vector2[] lastFingers = new Vector2[0];
		static KeyCode pressed, down;

		public static Touch[] touches { get; private set; } = new Touch[0];

		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && down == key; }

		/// <summary>Host: the fingers down from the next frame on, in screen pixels; none lifts them all.</summary>
		public static void SetFingers(params Vector2[] positions) { fingers = positions; }

		/// <summary>Host: the key is down for the next frame.</summary>
		public static void PressKey(KeyCode key) { pressed = key; }

		internal static void BeginFrame()
		{
			var list = new List<Touch>();
			for (int i = 0; i < Math.Max(fingers.Length, lastFingers.Length); i++)
			{
				TouchPhase phase;
				if (i >= fingers.Length) phase = TouchPhase.Ended;
				else if (i >= lastFingers.Length) phase = TouchPhase.Began;
				else phase = fingers[i] == lastFingers[i] ? TouchPhase.Stationary : TouchPhase.Moved;
				list.Add(new Touch { fingerId = i, position = i < fingers.Length ? fingers[i] : lastFingers[i], phase = phase });
			}
			touches = list.ToArray();
			lastFingers = fingers;
			down = pressed;
			pressed = KeyCode.None;
		}

		internal static void EndFrame() { down = KeyCode.None; }

		internal static void Reset()
		{
			fingers = lastFingers = new Vector2[0];
			touches = new Touch[0];
			pressed = down = KeyCode.None;
		}
	}

	/// <summary>A phone in portrait.</summary>
	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
		public static bool fullScreen = true;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string name) { Host.RequestLoad(name, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			var operation = new AsyncOperation();
			Host.RequestLoad(name, operation);
			return operation;
		}

		public static void Quit()
		{
			StandIn.Log("[quit]");
			Host.QuitRequested = true;
		}

		public static void OpenURL(string url) { StandIn.Record("Application.OpenURL(\"" + url + "\")"); }

		internal static void Reset()
		{
			targetFrameRate = -1;
			QualitySettings.vSyncCount = 1;
			Screen.fullScreen = true;
			loadedLevelName = null;
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Debug
	{
		static readonly bool releaseByDefault = Environment.GetEnvironmentVariable("STANDIN_DEBUG_BUILD") != "1";

		/// <summary>STANDIN_DEBUG_BUILD=1: a development build; a release build by default.</summary>
		public static bool isDebugBuild { get; set; } = !releaseByDefault;

		public static void Log(object message) { StandIn.Log("[log] " + message); }
		public static void LogWarning(object message) { StandIn.Log("[warning] " + message); }
		public static void LogError(object message) { StandIn.Log("[error] " + message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		/// <summary>
		/// Unity draws the ray in the Scene view; this stub's body is empty.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		internal static void Reset() { isDebugBuild = !releaseByDefault; }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class MultilineAttribute : Attribute { }

	/// <summary>Saved values: in memory, loaded from and saved to the file StandIn.PrefsFile names.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		static PlayerPrefs() { Reset(); }

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) { values[key] = value; }


		public static void Save()
		{
			if (string.IsNullOrEmpty(StandIn.PrefsFile)) return;
			File.WriteAllLines(StandIn.PrefsFile, values.Select(v => Uri.EscapeDataString(v.Key) + "\t" + Uri.EscapeDataString(v.Value)));
		}

		internal static void Reset()
		{
			values.Clear();
			if (string.IsNullOrEmpty(StandIn.PrefsFile) || !File.Exists(StandIn.PrefsFile)) return;
			foreach (var line in File.ReadAllLines(StandIn.PrefsFile))
			{
				var parts = line.Split('\t');
				if (parts.Length == 2) values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
			}
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	/// <summary>Reads the game's Resources folder beside the program.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			var full = Path.Combine(StandIn.BaseDir, "Resources", path);
			var dir = Path.GetDirectoryName(full);
			var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			var bytes = File.ReadAllBytes(file);
			var name = Path.GetFileNameWithoutExtension(file);
			if (file.EndsWith(".wav"))
			{
				// RIFF header: bytes per second at 28, the data's size at 40.
				float length = BitConverter.ToInt32(bytes, 40) / (float)BitConverter.ToInt32(bytes, 28);
				return new AudioClip { name = name, length = length };
			}
			return new TextAsset { name = name, bytes = bytes };
		}

		public static ResourceRequest LoadAsync(string path)
		{
			// The asset is loaded at once and isDone is already true, unlike Unity, which loads it
			// over later frames.
			return new ResourceRequest { asset = Load(path), isDone = true };
		}

		/// <summary>
		/// Does nothing here; Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
	}

	/// <summary>Keeps what it plays, so a screen can show it.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }

		/// <summary>The names of the clips played once, in order.</summary>
		public readonly List<string> playedOnce = new List<string>();

		/// <summary>
		/// No sound plays, and isPlaying stays true until Stop, unlike Unity, where it turns false
		/// once a clip that doesn't loop has ended.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { playedOnce.Add(clip == null ? null : clip.name); }
	}

	/// <summary>
	/// A download. No server can be reached: https://host/path?query is read from
	/// StandIn.ServerFolder/host/path; a missing file gives empty text and an error.
	/// </summary>
	public class WWW : YieldInstruction
	{
		public string text { get; private set; }
		public string error { get; private set; }

		/// <summary>
		/// Reads a local file at once in the constructor instead of downloading over the network as
		/// Unity does, so text and error are set before the object is returned.
		/// </summary>
		public WWW(string url)
		{
			StandIn.Record("WWW(\"" + url + "\")");
			var uri = new Uri(url);
			var file = Path.Combine(StandIn.ServerFolder, uri.Host, uri.AbsolutePath.TrimStart('/'));
			if (File.Exists(file))
			{
				text = File.ReadAllText(file);
			}
			else
			{
				text = "";
				error = "404 Not Found";
			}
		}
	}

	/// <summary>
	/// The phone's Java side: every static call is recorded; a call that answers takes its answer
	/// from Answers (getScreenResolution: the phone's density, 3.0 for 1080×1920).
	/// </summary>
	public class AndroidJavaClass : IDisposable
	{
		public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();
		readonly string className;

		static AndroidJavaClass() { Reset(); }

		public AndroidJavaClass(string className) { this.className = className; }

		/// <summary>
		/// Unity calls the Java method on the phone; this stub only records the call.
		/// </summary>
		public void CallStatic(string methodName, params object[] args)
		{
			StandIn.Record(className + "." + methodName + "(" + string.Join(", ", args.Select(Format)) + ")");
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			CallStatic(methodName, args);
			object answer;
			return Answers.TryGetValue(methodName, out answer) ? (T)answer : default(T);
		}

		/// <summary>
		/// Does nothing here; Unity frees the Java class reference.
		/// </summary>
		public void Dispose() { }

		static string Format(object arg)
		{
			if (arg == null) return "null";
			if (arg is string) return "\"" + arg + "\"";
			return Convert.ToString(arg, CultureInfo.InvariantCulture);
		}

		internal static void Reset()
		{
			Answers.Clear();
			Answers["getScreenResolution"] = 3.0f;
		}
	}
}
