// Stand-in for the Unity engine's 2D physics: simulated bodies move under gravity, velocity, forces and
// torque; overlapping colliders start contacts (trigger or collision messages). No collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum RigidbodyConstraints2D { None, FreezeAll }

	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component {
		public bool simulated = true;
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;
		public float mass = 1f;
		public RigidbodyConstraints2D constraints;
		internal Vector2 force;
		internal float torque;
		float rotation;

		public Vector2 position {
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force) {
			// The mode is ignored, so an impulse is treated as a force and spread over one step's
			// dt; Unity applies an impulse to velocity at once as f / mass.
			if (simulated) force += f;
		}

		public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force) {
			if (simulated) torque += t;
		}

		internal void Step(float dt) {
			if (constraints == RigidbodyConstraints2D.FreezeAll) {
				velocity = Vector2.zero;
				angularVelocity = 0;
			} else {
				velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
				angularVelocity += torque / mass * dt;
				position += velocity * dt;
				rotation += angularVelocity * dt;
				transform.rotation = Quaternion.Euler(0, 0, rotation);
			}
			force = Vector2.zero;
			torque = 0;
		}
	}

	public class Collider2D : Behaviour {
		public Vector2 offset;
		public bool isTrigger;

		public Bounds bounds {
			get {
				Vector3 s = transform.localScale;
				Vector3 p = transform.position;
				Vector2 size = Size();
				return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z), new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
			}
		}

		internal virtual Vector2 Size() {
			return Vector2.zero;
		}

		internal virtual bool Touches(Collider2D other) {
			return bounds.Overlaps(other.bounds);
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);

		internal override Vector2 Size() {
			return size;
		}

		internal override bool Touches(Collider2D other) {
			return other is CircleCollider2D ? other.Touches(this) : base.Touches(other);
		}
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;

		internal override Vector2 Size() {
			return new Vector2(radius * 2, radius * 2);
		}

		internal override bool Touches(Collider2D other) {
			Bounds b = bounds;
			float r = b.size.x / 2;
			Vector3 c = b.center;
			Bounds o = other.bounds;
			if (other is CircleCollider2D) {
				float d = o.size.x / 2 + r;
				return (o.center - c).x * (o.center - c).x + (o.center - c).y * (o.center - c).y < d * d;
			}
			float dx = c.x - Mathf.Clamp(c.x, o.min.x, o.max.x);
			float dy = c.y - Mathf.Clamp(c.y, o.min.y, o.max.y);
			return dx * dx + dy * dy < r * r;
		}
	}

	public class Collision2D {
		public GameObject gameObject;
		public Transform transform;
		public Collider2D collider;
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Step(float dt) {
			List<Collider2D> colliders = new List<Collider2D>();
			foreach (GameObject g in Engine.Live()) {
				Rigidbody2D body = g.GetComponent<Rigidbody2D>();
				if (body != null && body.simulated) body.Step(dt);
				foreach (Component c in g.components) {
					if (c is Collider2D col && col.enabled && (body == null || body.simulated)) colliders.Add(col);
				}
			}
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			List<(Collider2D, Collider2D)> started = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || (Body(a) == null && Body(b) == null) || !a.Touches(b)) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b))) started.Add((a, b));
				}
			}
			// Only enter messages are sent when a contact starts; Unity also sends the Stay and
			// Exit messages, which are never sent here.
			touching = now;
			foreach ((Collider2D a, Collider2D b) in started) {
				if (a.isTrigger || b.isTrigger) {
					Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
					Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
				} else {
					Engine.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, transform = b.transform, collider = b });
					Engine.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, transform = a.transform, collider = a });
				}
			}
		}

		static Rigidbody2D Body(Collider2D c) {
			return c.gameObject.GetComponent<Rigidbody2D>();
		}
	}
}
