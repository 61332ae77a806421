// Plain stand-in for the Unity engine, written from the game's calls: 3D colliders, Rigidbody, LayerMask and Physics (ray casts; the pointer hook).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		internal const int IgnoreRaycastLayer = 2;
		internal const int DefaultRaycastLayers = ~(1 << IgnoreRaycastLayer);

		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
			}
			return -1;
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal float m_Distance;

		public Collider collider
		{
			get { return m_Collider; }
		}
	}

	public class Collider : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/// World-space box around the collider.
		public Bounds bounds
		{
			get { return WorldBounds(); }
		}

		internal virtual Bounds WorldBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		/// Distance along the ray to where it enters the shape (0 when it starts inside).
		internal virtual bool Intersect(Ray ray, out float distance)
		{
			return WorldBounds().IntersectRay(ray, out distance);
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		}

		internal Vector3 WorldCenter(Vector3 center)
		{
			return transform.position + Vector3.Scale(center, transform.lossyScale);
		}

		internal static bool IntersectSphere(Ray ray, Vector3 c, float r, out float distance)
		{
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float cc = Vector3.Dot(oc, oc) - r * r;
			distance = 0f;
			if (cc <= 0f)
				return true;
			float h = b * b - cc;
			if (h < 0f || b > 0f)
				return false;
			distance = -b - (float)Math.Sqrt(h);
			return true;
		}
	}

	/// A box, kept axis-aligned after scale (rotation is not applied).
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds()
		{
			return new Bounds(WorldCenter(center), Abs(Vector3.Scale(size, transform.lossyScale)));
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		float WorldRadius()
		{
			Vector3 s = Abs(transform.lossyScale);
			return radius * Math.Max(s.x, Math.Max(s.y, s.z));
		}

		internal override Bounds WorldBounds()
		{
			float r = WorldRadius();
			return new Bounds(WorldCenter(center), new Vector3(r, r, r) * 2f);
		}

		internal override bool Intersect(Ray ray, out float distance)
		{
			return IntersectSphere(ray, WorldCenter(center), WorldRadius(), out distance);
		}
	}

	/// A capsule along the local X (0), Y (1) or Z (2) axis, kept axis-aligned after scale.
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		void WorldShape(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = Abs(transform.lossyScale);
			float axisScale;
			float sideScale;
			Vector3 axis;
			if (direction == 0)
			{
				axisScale = s.x;
				sideScale = Math.Max(s.y, s.z);
				axis = Vector3.right;
			}
			else if (direction == 2)
			{
				axisScale = s.z;
				sideScale = Math.Max(s.x, s.y);
				axis = Vector3.forward;
			}
			else
			{
				axisScale = s.y;
				sideScale = Math.Max(s.x, s.z);
				axis = Vector3.up;
			}
			r = radius * sideScale;
			float half = Math.Max(height * axisScale * 0.5f - r, 0f);
			Vector3 c = WorldCenter(center);
			a = c - axis * half;
			b = c + axis * half;
		}

		internal override Bounds WorldBounds()
		{
			Vector3 a, b;
			float r;
			WorldShape(out a, out b, out r);
			Vector3 size = Abs(b - a) + new Vector3(r, r, r) * 2f;
			return new Bounds((a + b) * 0.5f, size);
		}

		internal override bool Intersect(Ray ray, out float distance)
		{
			Vector3 a, b;
			float r;
			WorldShape(out a, out b, out r);
			Vector3 ba = b - a;
			Vector3 oc = ray.origin - a;
			float baba = Vector3.Dot(ba, ba);
			// Starting inside: the nearest point of the axis is within the radius.
			float along = baba > 0f ? Mathf.Clamp01(Vector3.Dot(oc, ba) / baba) : 0f;
			if ((ray.origin - (a + ba * along)).sqrMagnitude <= r * r)
			{
				distance = 0f;
				return true;
			}
			float bard = Vector3.Dot(ba, ray.direction);
			float k2 = baba - bard * bard;
			if (k2 > 1E-06f)
			{
				float baoc = Vector3.Dot(ba, oc);
				float k1 = baba * Vector3.Dot(oc, ray.direction) - baoc * bard;
				float k0 = baba * Vector3.Dot(oc, oc) - baoc * baoc - r * r * baba;
				float h = k1 * k1 - k2 * k0;
				if (h < 0f)
				{
					distance = 0f;
					return false;
				}
				float t = (-k1 - (float)Math.Sqrt(h)) / k2;
				float y = baoc + t * bard;
				if (y > 0f && y < baba)
				{
					distance = t;
					return t >= 0f;
				}
			}
			// The caps.
			float ta, tb;
			bool ha = IntersectSphere(ray, a, r, out ta);
			bool hb = IntersectSphere(ray, b, r, out tb);
			if (ha && hb)
			{
				distance = Math.Min(ta, tb);
				return true;
			}
			distance = ha ? ta : tb;
			return ha || hb;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 angularVelocity = Vector3.zero;
	}

	public static class Physics
	{
		/// Every enabled collider (on an active GameObject, not on the Ignore Raycast layer) the ray passes through, in any order.
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (LayerMask.DefaultRaycastLayers & (1 << c.gameObject.layer)) == 0)
					continue;
				float d;
				if (!c.Intersect(ray, out d))
					continue;
				RaycastHit hit = new RaycastHit();
				hit.m_Collider = c;
				hit.m_Distance = d;
				hits.Add(hit);
			}
			return hits.ToArray();
		}

		/// The GameObject of the nearest enabled collider (3D or 2D) under the screen point, seen through Camera.main; null if none.
		internal static GameObject PointerTarget(Vector3 screenPoint)
		{
			Camera cam = Camera.main;
			if (cam == null)
				return null;
			Ray ray = cam.ScreenPointToRay(screenPoint);
			GameObject best = null;
			float bestDistance = float.PositiveInfinity;
			foreach (RaycastHit hit in RaycastAll(ray))
			{
				if (hit.m_Distance < bestDistance)
				{
					bestDistance = hit.m_Distance;
					best = hit.m_Collider.gameObject;
				}
			}
			if (Math.Abs(ray.direction.z) > 1E-06f)
			{
				foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
				{
					if (!c.enabled || (LayerMask.DefaultRaycastLayers & (1 << c.gameObject.layer)) == 0)
						continue;
					// A 2D collider lies in the plane z = its transform's z.
					float t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
					if (t < 0f || t >= bestDistance)
						continue;
					if (c.OverlapPoint(ray.GetPoint(t)))
					{
						bestDistance = t;
						best = c.gameObject;
					}
				}
			}
			return best;
		}
	}
}
