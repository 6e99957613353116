// Stand-in, not Unity: objects, game objects, components and transforms, with what the game uses of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public string name
		{
			get { var component = this as Component; return component != null ? component.gameObject.name : objectName; }
			set { var component = this as Component; if (component != null) component.gameObject.name = value; else objectName = value; }
		}

		/// <summary>A destroyed object equals null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Unlike Unity, where Equals treats a destroyed object as equal to null, Equals here
		/// compares references only, so only == and != see destroyed objects as null.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Unity's ToString also names the type, as "name (Type)"; this stub returns the name
		/// alone.
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>Destroys the object at the end of the frame (or of the scene load under way).</summary>
		public static void Destroy(Object obj) { Host.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			// The stub keeps the root of the object's hierarchy, so a call on a child keeps the
			// whole tree; Unity works only on root objects and only logs a warning for a child.
			var go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.persistent = true;
		}

		/// <summary>The first component of the type on an active object.</summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Host.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				var found = go.GetComponent(type);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>Copies the object's whole hierarchy; see Host.Instantiate.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject original is copied here; Unity also accepts a component and
			// returns the matching component of the copied object.
			return (T)(Object)Host.Instantiate(original as GameObject);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool persistent;
		bool active = true;
		Transform ownTransform;

		/// <summary>
		/// Any string can be set as a tag in this stub; Unity throws for a tag that is not defined.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = Attach(new Transform());
			Host.objects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			// Unlike Unity, activating sends no OnEnable and deactivating no OnDisable; the only
			// effect is waking scripts that have not yet woken.
			if (value && activeInHierarchy && !Host.building) Host.AwakeTree(this);
		}

		public bool CompareTag(string value) { return tag == value; }

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T && !c.destroyed) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the component; a RectTransform takes the place of the Transform. A script wakes at once on an active object.</summary>
		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			var rect = component as RectTransform;
			if (rect != null)
			{
				rect.TakePlaceOf(ownTransform);
				components[components.IndexOf(ownTransform)] = rect;
				rect.gameObject = this;
				ownTransform = rect;
				return rect;
			}
			Attach(component);
			var script = component as MonoBehaviour;
			if (script != null && activeInHierarchy && !Host.building) Host.Awake(script);
			return component;
		}

		T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>Calls the method on every script of this object, private ones too.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			var args = value == null ? new object[0] : new[] { value };
			bool received = false;
			foreach (var script in components.OfType<MonoBehaviour>().ToArray())
			{
				if (Host.Find(script.GetType(), methodName, args.Length) == null) continue;
				received = true;
				Host.Call(script, methodName, args);
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The first active object of that name.</summary>
		public static GameObject Find(string name)
		{
			// The name must match exactly; Unity also accepts a path separated by '/'.
			foreach (var go in Host.objects.ToArray())
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public bool CompareTag(string value) { return gameObject.CompareTag(value); }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var asset = (T)Activator.CreateInstance(typeof(T), true);
			// Unity leaves the name of a new ScriptableObject empty; this stub names it after its
			// type.
			asset.name = typeof(T).Name;
			return asset;
		}
	}

	public class Coroutine
	{
		internal Coroutine() { }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		/// <summary>Moves this under the new parent, keeping the world position when asked to.</summary>
		public void SetParent(Transform value, bool worldPositionStays)
		{
			var world = position;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
			if (worldPositionStays) position = world;
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public Vector3 lossyScale
		{
			get
			{
				if (parentTransform == null) return localScale;
				var p = parentTransform.lossyScale;
				return new Vector3(localScale.x * p.x, localScale.y * p.y, localScale.z * p.z);
			}
		}

		public Vector3 position
		{
			get
			{
				if (parentTransform == null) return localPosition;
				var s = parentTransform.lossyScale;
				// Unlike Unity, there is no rotation, and the parent's scale does not apply to z.
				return parentTransform.position + new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z);
			}
			set
			{
				if (parentTransform == null) { localPosition = value; return; }
				var s = parentTransform.lossyScale;
				var d = value - parentTransform.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, d.z);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A direct child of that name.</summary>
		public Transform FindChild(string name)
		{
			return children.FirstOrDefault(c => !c.destroyed && c.name == name);
		}

		internal void TakePlaceOf(Transform old)
		{
			localPosition = old.localPosition;
			localScale = old.localScale;
			children = old.children;
			foreach (var child in children) child.parentTransform = this;
			var p = old.parentTransform;
			if (p != null) p.children[p.children.IndexOf(old)] = this;
			parentTransform = p;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		/// <summary>The rectangle around the pivot at the centre, as big as sizeDelta.</summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}
