// Stand-in, not Unity: the engine's part of the host, which loads scenes, runs the frames and calls the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the game as Unity would: scenes registered by name in build order, frames of a fixed step,
	/// script calls by reflection, coroutines, deferred destroys and scene loads.
	/// </summary>
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static bool building;
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingLoad;
		static AsyncOperation pendingOperation;
		static int loadDelay;

		/// <summary>The time one frame takes, before Time.timeScale.</summary>
		public const float Step = 1f / 60f;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Every live object, in the order it was made.</summary>
		public static IList<GameObject> Objects { get { return objects.AsReadOnly(); } }

		/// <summary>Registers a scene's builder; the order of registration is the build order.</summary>
		public static void Register(string name, Action build)
		{
			scenes.RemoveAll(s => s.Key == name);
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		/// <summary>Ends everything the last run left: objects, time, input, saved values, records and settings.</summary>
		public static void Reset()
		{
			foreach (var go in objects) MarkDestroyed(go);
			objects.Clear();
			destroyQueue.Clear();
			routines.Clear();
			pendingLoad = null;
			QuitRequested = false;
			StandIn.Reset();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
			AndroidJavaClass.Reset();
			Physics2D.Reset();
			Debug.Reset();
			StandInSdk.ResetAll();
		}

		/// <summary>Loads the first scene, at once (Unity sends it no OnLevelWasLoaded).</summary>
		public static void Start(string scene)
		{
			Load(scene, false);
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			Time.Advance(Step);
			Input.BeginFrame();
			StandIn.RunLater();
			foreach (var script in Scripts().Where(s => !s.started))
			{
				script.started = true;
				Call(script, "Start");
			}
			foreach (var script in Scripts().Where(s => s.started)) Call(script, "Update");
			Physics2D.Simulate(Time.deltaTime);
			RunRoutines();
			Input.EndFrame();
			ProcessDestroys();
			if (pendingLoad != null && loadDelay-- <= 0) Load(pendingLoad, true);
		}

		/// <summary>Runs frames for that many seconds (unscaled), or until the game quits.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Step - 0.001);
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		/// <summary>Clicks the Button of the first active object of that name; false when there is none or it isn't interactable.</summary>
		public static bool Tap(string name)
		{
			var go = GameObject.Find(name);
			var button = go == null ? null : go.GetComponent<UI.Button>();
			if (button == null || !button.interactable) return false;
			Invoke(button.onClick.Invoke);
			return true;
		}

		/// <summary>Sends the message to every awake script of every active object.</summary>
		public static void Broadcast(string method, params object[] args)
		{
			foreach (var script in Scripts()) Call(script, method, args);
		}

		/// <summary>Runs the action, logging an exception as Unity logs one from a script.</summary>
		public static void Invoke(Action action)
		{
			try { action(); }
			catch (Exception e) { LogException(e); }
		}

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			StandIn.Log("[exception] " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static IEnumerable<MonoBehaviour> Scripts()
		{
			foreach (var go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var script in go.components.OfType<MonoBehaviour>().ToArray())
				{
					if (script.awoken && !script.destroyed && go.activeInHierarchy) yield return script;
				}
			}
		}

		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls the script's method of that name, private or inherited, when it has one.</summary>
		internal static void Call(MonoBehaviour script, string name, params object[] args)
		{
			var method = Find(script.GetType(), name, args.Length);
			if (method == null) return;
			try
			{
				var result = method.Invoke(script, args);
				var routine = result as IEnumerator;
				if (routine != null) StartCoroutine(script, routine);
			}
			catch (Exception e) { LogException(e); }
		}

		internal static void Awake(MonoBehaviour script)
		{
			if (script.awoken) return;
			script.awoken = true;
			Call(script, "Awake");
		}

		/// <summary>Wakes every script of the active objects under this one.</summary>
		internal static void AwakeTree(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var script in go.components.OfType<MonoBehaviour>().ToArray()) Awake(script);
			foreach (var child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
		}

		static void Load(string name, bool sendLoaded)
		{
			pendingLoad = null;
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (var go in objects.ToArray())
			{
				if (go.transform.parent == null && !go.persistent) Destroy(go);
			}
			ProcessDestroys();
			Application.loadedLevelName = name;
			StandIn.Log("[scene] " + name);
			building = true;
			try { scenes[index].Value(); }
			finally { building = false; }
			foreach (var go in objects.ToArray())
			{
				if (go.transform.parent == null) AwakeTree(go);
			}
			ProcessDestroys();
			if (sendLoaded) Broadcast("OnLevelWasLoaded", index);
			if (pendingOperation != null)
			{
				pendingOperation.isDone = true;
				pendingOperation = null;
			}
		}

		internal static void RequestLoad(string name, AsyncOperation operation)
		{
			pendingLoad = name;
			pendingOperation = operation;
			// An asynchronous load takes a frame more, while the loading screen shows.
			loadDelay = operation == null ? 0 : 1;
		}

		internal static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		/// <summary>Destroys what was asked for: every OnDestroy of the lot runs before any of it is gone.</summary>
		static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				var batch = destroyQueue.Where(o => !o.destroyed).ToList();
				destroyQueue.Clear();
				foreach (var obj in batch)
				{
					var go = obj as GameObject;
					if (go != null) SendDestroy(go);
					else if (obj is MonoBehaviour && ((MonoBehaviour)obj).awoken) Call((MonoBehaviour)obj, "OnDestroy");
				}
				foreach (var obj in batch)
				{
					var go = obj as GameObject;
					if (go != null)
					{
						if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
						MarkDestroyed(go);
					}
					else
					{
						obj.destroyed = true;
						((Component)obj).gameObject.components.Remove((Component)obj);
					}
				}
			}
			objects.RemoveAll(o => o.destroyed);
			routines.RemoveAll(r => r.owner.destroyed);
		}

		static void SendDestroy(GameObject go)
		{
			foreach (var script in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (script.awoken) Call(script, "OnDestroy");
			}
			foreach (var child in go.transform.children.ToArray()) SendDestroy(child.gameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (var component in go.components) component.destroyed = true;
			foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		/// <summary>
		/// Copies a hierarchy: every object with its tag, layer, activity, place and components, every
		/// field of every component; a field that refers into the source hierarchy refers into the copy.
		/// The copy is active and its scripts wake at once.
		/// </summary>
		internal static GameObject Instantiate(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			bool wasBuilding = building;
			building = true;
			GameObject copy;
			try
			{
				copy = CopyTree(original, null, map, pairs);
				foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
			}
			finally { building = wasBuilding; }
			copy.name = original.name + "(Clone)";
			copy.SetActive(true);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			foreach (var component in source.components)
			{
				var made = component is Transform ? (component is RectTransform ? copy.AddComponent<RectTransform>() : copy.transform) : copy.AddComponent(component.GetType());
				map[component] = made;
				pairs.Add(new KeyValuePair<Component, Component>(component, made));
			}
			if (parent != null) copy.transform.SetParent(parent, false);
			foreach (var child in source.transform.children.ToArray()) CopyTree(child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			for (var type = source.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (type == typeof(Transform) && (field.Name == "children" || field.Name == "parentTransform")) continue;
					field.SetValue(copy, Remap(field.GetValue(source), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			var obj = value as Object;
			Object mapped;
			if (obj != null && map.TryGetValue(obj, out mapped)) return mapped;
			var array = value as Array;
			if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			var unityEvent = value as Events.UnityEvent;
			if (unityEvent != null) return unityEvent.CopyPersistent(target => (Object)Remap(target, map));
			return value;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var r = new Routine { owner = owner, routine = routine };
			if (Advance(r)) routines.Add(r);
			return new Coroutine();
		}

		static bool Advance(Routine r)
		{
			try
			{
				if (!r.routine.MoveNext()) return false;
			}
			catch (Exception e)
			{
				LogException(e);
				return false;
			}
			r.wait = r.routine.Current;
			var seconds = r.wait as WaitForSeconds;
			if (seconds != null) r.until = Time.time + seconds.seconds;
			return true;
		}

		static void RunRoutines()
		{
			foreach (var r in routines.ToArray())
			{
				if (r.owner.destroyed) { routines.Remove(r); continue; }
				if (!r.owner.gameObject.activeInHierarchy) continue;
				bool ready;
				if (r.wait is WaitForSeconds) ready = Time.time >= r.until;
				else if (r.wait is AsyncOperation) ready = ((AsyncOperation)r.wait).isDone;
				else ready = true;
				if (ready && !Advance(r)) routines.Remove(r);
			}
		}

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public object wait;
			public float until;
		}
	}
}
