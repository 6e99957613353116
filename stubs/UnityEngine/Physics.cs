// Stand-in, not Unity: plain 2D physics on axis-aligned boxes, sprites, animators and cameras,
// with what the game uses of them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>The body this collider moves with: on its object or above it.</summary>
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
				{
					var body = t.GetComponent<Rigidbody2D>();
					if (body != null) return body;
				}
				return null;
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		public override Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				var p = transform.position;
				return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)));
			}
		}
	}

	public struct RaycastHit2D
	{
		public Transform transform { get; internal set; }
	}

	public static class Physics2D
	{
		/// <summary>
		/// Gravity is a fixed constant here; Unity's Physics2D.gravity is a settable vector with a
		/// default of (0, -9.81).
		/// </summary>
		public const float Gravity = -9.81f;
		const float Gap = 0.001f;
		static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		/// <summary>The nearest collider on the masked layers that the box meets, moved from origin along direction.</summary>
		public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
		{
			var hit = new RaycastHit2D();
			float nearest = float.MaxValue;
			// The angle argument is ignored, so the box never turns; Unity rotates the cast box by
			// it.
			foreach (var c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				var b = c.bounds;
				float enter = float.MinValue, exit = float.MaxValue;
				bool miss = false;
				for (int axis = 0; axis < 2 && !miss; axis++)
				{
					float o = axis == 0 ? origin.x : origin.y;
					float d = axis == 0 ? direction.x : direction.y;
					float half = (axis == 0 ? size.x : size.y) / 2;
					float lo = (axis == 0 ? b.min.x : b.min.y) - half, hi = (axis == 0 ? b.max.x : b.max.y) + half;
					if (d == 0)
					{
						miss = o < lo || o > hi;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (miss || enter > exit || exit < 0 || enter > distance) continue;
				float at = Math.Max(enter, 0);
				if (at < nearest)
				{
					nearest = at;
					hit = new RaycastHit2D { transform = c.transform };
				}
			}
			return hit;
		}

		static List<BoxCollider2D> Colliders()
		{
			var list = new List<BoxCollider2D>();
			foreach (var go in Host.objects)
			{
				if (!go.activeInHierarchy) continue;
				list.AddRange(go.components.OfType<BoxCollider2D>().Where(c => !c.destroyed));
			}
			return list;
		}

		/// <summary>
		/// One step: bodies fall and move; their solid boxes are pushed out of other solid boxes and lose
		/// their speed into them; overlaps with a trigger send OnTriggerEnter2D, then OnTriggerStay2D.
		/// </summary>
		internal static void Simulate(float dt)
		{
			foreach (var go in Host.objects.ToArray())
			{
				var body = go.GetComponent<Rigidbody2D>();
				if (body == null || !go.activeInHierarchy) continue;
				body.velocity.y += Gravity * body.gravityScale * dt;
				go.transform.position = go.transform.position + (Vector3)(body.velocity * dt);
			}
			var colliders = Colliders();
			var bodies = colliders.ToDictionary(c => (Collider2D)c, c => c.attachedRigidbody);
			// Solid contacts are pushed apart, but no OnCollisionEnter2D, Stay or Exit message is
			// sent, as Unity would send.
			foreach (var a in colliders.Where(c => !c.isTrigger && bodies[c] != null))
			{
				foreach (var b in colliders.Where(c => !c.isTrigger && bodies[c] != bodies[a])) PushOut(a, b, bodies[a]);
			}
			var boxes = colliders.ToDictionary(c => (Collider2D)c, c => c.bounds);
			var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					var a = colliders[i];
					var b = colliders[j];
					if (bodies[a] == bodies[b] || (!a.isTrigger && !b.isTrigger) || !boxes[a].Overlaps(boxes[b])) continue;
					now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
				}
			}
			foreach (var pair in now)
			{
				var message = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
				Send(pair.Key, pair.Value, bodies[pair.Key], message);
				Send(pair.Value, pair.Key, bodies[pair.Value], message);
			}
			// Pairs that no longer overlap are dropped without an OnTriggerExit2D, which Unity
			// would send.
			touching.Clear();
			touching.UnionWith(now);
		}

		static void PushOut(BoxCollider2D a, BoxCollider2D b, Rigidbody2D body)
		{
			var ba = a.bounds;
			var bb = b.bounds;
			if (!ba.Overlaps(bb)) return;
			float dx = Math.Min(ba.max.x - bb.min.x, bb.max.x - ba.min.x);
			float dy = Math.Min(ba.max.y - bb.min.y, bb.max.y - ba.min.y);
			var t = body.transform;
			if (dy <= dx)
			{
				bool up = ba.center.y > bb.center.y;
				t.position = t.position + new Vector3(0, up ? bb.max.y - ba.min.y + Gap : bb.min.y - ba.max.y - Gap);
				if (up ? body.velocity.y < 0 : body.velocity.y > 0) body.velocity.y = 0;
			}
			else
			{
				bool right = ba.center.x > bb.center.x;
				t.position = t.position + new Vector3(right ? bb.max.x - ba.min.x + Gap : bb.min.x - ba.max.x - Gap, 0);
				if (right ? body.velocity.x < 0 : body.velocity.x > 0) body.velocity.x = 0;
			}
		}

		static void Send(Collider2D self, Collider2D other, Rigidbody2D body, string message)
		{
			if (self.destroyed || other.destroyed) return;
			var targets = new List<GameObject> { self.gameObject };
			if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
			foreach (var go in targets)
			{
				foreach (var script in go.components.OfType<MonoBehaviour>().ToArray())
				{
					if (script.awoken && !script.destroyed) Host.Call(script, message, other);
				}
			}
		}

		internal static void Reset() { touching.Clear(); }
	}

	/// <summary>A sprite: its size in world units and its pivot (0..1 of the size, from the lower left).</summary>
	public class Sprite : Object
	{
		public Vector2 size { get; private set; }
		public Vector2 pivot { get; private set; }

		/// <summary>Host: a blank placeholder sprite.</summary>
		public static Sprite Create(string name, Vector2 size, Vector2 pivot)
		{
			return new Sprite { name = name, size = size, pivot = pivot };
		}
	}

	public class Renderer : Component
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		/// <summary>The sprite's box at the object's place and scale, around its pivot.</summary>
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				var s = transform.lossyScale;
				var size = new Vector3(Math.Abs(sprite.size.x * s.x), Math.Abs(sprite.size.y * s.y));
				var p = transform.position;
				var min = new Vector3(p.x - sprite.pivot.x * size.x, p.y - sprite.pivot.y * size.y);
				return new Bounds(min + size * 0.5f, size);
			}
		}
	}

	/// <summary>Keeps the name of the state last played.</summary>
	public class Animator : Behaviour
	{
		public string playing { get; private set; }

		/// <summary>
		/// Play only records the name; no state runs, and a name the controller lacks is accepted
		/// without Unity's warning.
		/// </summary>
		public void Play(string stateName) { playing = stateName; }
	}

	/// <summary>An orthographic camera; main is the active camera tagged MainCamera.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (var go in Host.objects)
				{
					var camera = go.GetComponent<Camera>();
					if (camera != null && go.activeInHierarchy && go.CompareTag("MainCamera")) return camera;
				}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var p = transform.position;
			// Camera rotation is ignored, and the given z is returned as is; Unity places the
			// point that far in front of the camera, at the camera's z plus that z when the camera
			// is not rotated.
			return new Vector3(
				p.x + (position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
				p.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize,
				position.z);
		}
	}
}
