// Stand-in, not Unity: the UI, its events and the event system, with what the game uses of them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>
	/// Listeners added by scripts, and persistent ones (a target and a method name) as the editor sets
	/// them; a copy of an object keeps only the persistent ones, pointed at the copy.
	/// </summary>
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		/// <summary>Host: a call of the target's public method, as set in the editor.</summary>
		public void AddPersistentListener(Object target, string method)
		{
			persistent.Add(new KeyValuePair<Object, string>(target, method));
		}

		public void Invoke()
		{
			foreach (var call in persistent.ToArray())
			{
				if (call.Key == null) continue;
				call.Key.GetType().GetMethod(call.Value, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null).Invoke(call.Key, null);
			}
			foreach (var call in listeners.ToArray()) call();
		}

		internal UnityEvent CopyPersistent(Func<Object, Object> remap)
		{
			var copy = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (var call in persistent) copy.persistent.Add(new KeyValuePair<Object, string>(remap(call.Key), call.Value));
			return copy;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour { }

	public class Image : Graphic
	{
		public Sprite sprite;

		public void SetNativeSize() { }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>The event system of the scene; nothing is ever selected, as taps go straight to the buttons.</summary>
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get { return (EventSystem)FindObjectOfType(typeof(EventSystem)); } }

		public GameObject currentSelectedGameObject { get; set; }
	}
}
