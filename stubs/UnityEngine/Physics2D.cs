// Plain stand-in for the Unity engine, written from the game's calls: Rigidbody2D, Physics2D (ray casts, the fixed-step integration, trigger messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}

	public struct RaycastHit2D
	{
		internal Collider2D m_Collider;
		internal Vector2 m_Point;
		internal float m_Distance;

		public Collider2D collider
		{
			get { return m_Collider; }
		}

		public Vector2 point
		{
			get { return m_Point; }
		}

		public float distance
		{
			get { return m_Distance; }
		}
	}

	/// A body moved by its velocity, forces and gravity each fixed step (mass 1, no collisions with solid colliders).
	public class Rigidbody2D : Component
	{
		const float inertia = 1f;

		Vector2 m_Velocity = Vector2.zero;
		public float angularVelocity;
		public float gravityScale = 1f;
		bool m_FixedAngle;
		float m_Rotation;
		Vector2 force = Vector2.zero;
		float torque;
		bool hasTargetRotation;
		float targetRotation;

		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		[Obsolete("The fixedAngle is no longer supported. Use constraints instead.")]
		public bool fixedAngle
		{
			get { return m_FixedAngle; }
			set
			{
				m_FixedAngle = value;
				if (value)
					angularVelocity = 0f;
			}
		}

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		/// Degrees about z; not wrapped to [0, 360), unless the transform was turned from outside.
		public float rotation
		{
			get
			{
				float z = transform.eulerAngles.z;
				float wrapped = m_Rotation % 360f;
				if (wrapped < 0f)
					wrapped += 360f;
				float diff = Math.Abs(wrapped - z);
				if (diff > 0.01f && diff < 359.99f)
					m_Rotation = z;
				return m_Rotation;
			}
			set
			{
				m_Rotation = value;
				Vector3 e = transform.eulerAngles;
				transform.rotation = Quaternion.Euler(e.x, e.y, value);
			}
		}

		public void AddForce(Vector2 force)
		{
			AddForce(force, ForceMode2D.Force);
		}

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (mode == ForceMode2D.Impulse)
				m_Velocity += force;
			else
				this.force += force;
		}

		public void AddTorque(float torque)
		{
			this.torque += torque;
		}

		/// Turns the body to the angle (degrees) at the next fixed step.
		public void MoveRotation(float angle)
		{
			hasTargetRotation = true;
			targetRotation = angle;
		}

		public void WakeUp()
		{
		}

		internal void Step(float dt)
		{
			m_Velocity += (new Vector2(0f, -9.81f) * gravityScale + force) * dt;
			force = Vector2.zero;
			if (m_Velocity.x != 0f || m_Velocity.y != 0f)
				position = position + m_Velocity * dt;
			if (m_FixedAngle)
			{
				torque = 0f;
				angularVelocity = 0f;
			}
			else
			{
				angularVelocity += torque / inertia * Mathf.Rad2Deg * dt;
				torque = 0f;
			}
			if (hasTargetRotation)
			{
				hasTargetRotation = false;
				if (!m_FixedAngle)
					rotation = targetRotation;
			}
			else if (angularVelocity != 0f)
			{
				rotation = rotation + angularVelocity * dt;
			}
		}
	}

	public static class Physics2D
	{
		static Dictionary<long, Collider2D[]> touching = new Dictionary<long, Collider2D[]>();

		/// Forgets which colliders were touching (for a fresh world).
		internal static void Reset()
		{
			touching = new Dictionary<long, Collider2D[]>();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			return Raycast(origin, direction, distance, LayerMask.DefaultRaycastLayers);
		}

		/// The nearest enabled collider on the mask's layers along the ray (triggers too; one holding the origin is hit at distance 0).
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			RaycastHit2D best = new RaycastHit2D();
			float bestDistance = float.PositiveInfinity;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float d;
				if (c.WorldShape().Raycast(origin, dir, distance, out d) && d < bestDistance)
				{
					bestDistance = d;
					best.m_Collider = c;
					best.m_Distance = d;
					best.m_Point = origin + dir * d;
				}
			}
			return best;
		}

		/// One fixed step: moves every body on an active GameObject, then sends OnTriggerEnter2D/OnTriggerExit2D for pairs of
		/// enabled colliders (one a trigger, one with a body) that began or stopped overlapping.
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
				rb.Step(dt);

			List<Collider2D> colliders = new List<Collider2D>();
			List<Shape2D> shapes = new List<Shape2D>();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.enabled)
					continue;
				colliders.Add(c);
				shapes.Add(c.WorldShape());
				bodies.Add(c.AttachedRigidbody());
			}

			Dictionary<long, Collider2D[]> now = new Dictionary<long, Collider2D[]>();
			HashSet<Collider2D> present = new HashSet<Collider2D>(colliders);
			for (int i = 0; i < colliders.Count; i++)
			{
				if (bodies[i] == null)
					continue;
				for (int j = 0; j < colliders.Count; j++)
				{
					if (i == j || bodies[j] == bodies[i])
						continue;
					// A pair of two bodies is looked at once, from the lower index.
					if (bodies[j] != null && j < i)
						continue;
					if (!colliders[i].isTrigger && !colliders[j].isTrigger)
						continue;
					if (!shapes[i].Overlaps(shapes[j]))
						continue;
					long key = Key(colliders[i], colliders[j]);
					if (!now.ContainsKey(key))
						now[key] = new Collider2D[] { colliders[i], colliders[j] };
				}
			}

			foreach (KeyValuePair<long, Collider2D[]> pair in touching)
			{
				Collider2D a = pair.Value[0];
				Collider2D b = pair.Value[1];
				// A pair that ended because one side was disabled, deactivated or destroyed gets no message.
				if (!now.ContainsKey(pair.Key) && present.Contains(a) && present.Contains(b))
					SendBoth("OnTriggerExit2D", a, b);
			}
			Dictionary<long, Collider2D[]> before = touching;
			touching = now;
			foreach (KeyValuePair<long, Collider2D[]> pair in now)
			{
				if (!before.ContainsKey(pair.Key))
					SendBoth("OnTriggerEnter2D", pair.Value[0], pair.Value[1]);
			}
		}

		static long Key(Collider2D a, Collider2D b)
		{
			long ia = a.GetInstanceID();
			long ib = b.GetInstanceID();
			if (ia > ib)
			{
				long s = ia;
				ia = ib;
				ib = s;
			}
			return (ia << 32) | ib;
		}

		static void SendBoth(string message, Collider2D a, Collider2D b)
		{
			Send(message, a, b);
			Send(message, b, a);
		}

		/// To the collider's GameObject, and to its body's GameObject when that is another one.
		static void Send(string message, Collider2D self, Collider2D other)
		{
			if (self == null || other == null)
				return;
			GameObject go = self.gameObject;
			go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D rb = self.AttachedRigidbody();
			if (rb != null && rb.gameObject != go)
				rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
