// Plain stand-in for the Unity engine, written from the game's calls: 2D colliders (box, circle, polygon) and their world shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
		public float bounciness = 0f;
		public float friction = 0.4f;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
		public Vector2 offset = Vector2.zero;

		/// True when the world point (x, y) lies inside the collider.
		public bool OverlapPoint(Vector2 point)
		{
			// The shape is computed from the current transform, and neither enabled nor the
			// GameObject's activity is checked. In Unity, a disabled collider, or one on an
			// inactive GameObject, has no physics shape and reports no overlap.
			return WorldShape().Contains(point);
		}

		internal virtual Shape2D WorldShape()
		{
			return Shape2D.Circle(WorldPoint(offset), 0f);
		}

		internal Vector2 WorldPoint(Vector2 local)
		{
			return transform.TransformPoint(new Vector3(local.x, local.y, 0f));
		}

		internal Rigidbody2D AttachedRigidbody()
		{
			return gameObject.GetComponentInParent<Rigidbody2D>();
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Shape2D WorldShape()
		{
			float hx = size.x * 0.5f;
			float hy = size.y * 0.5f;
			Vector2[] corners = new Vector2[]
			{
				WorldPoint(offset + new Vector2(-hx, -hy)),
				WorldPoint(offset + new Vector2(hx, -hy)),
				WorldPoint(offset + new Vector2(hx, hy)),
				WorldPoint(offset + new Vector2(-hx, hy))
			};
			List<Vector2[]> paths = new List<Vector2[]>();
			paths.Add(corners);
			return Shape2D.Polygon(paths);
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Shape2D WorldShape()
		{
			Vector3 s = transform.lossyScale;
			float scale = Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			return Shape2D.Circle(WorldPoint(offset), radius * scale);
		}
	}

	/// Outline paths (the first is `points`); a point is inside when it is inside an odd number of them.
	public class PolygonCollider2D : Collider2D
	{
		List<Vector2[]> paths = new List<Vector2[]>(new Vector2[][]
		{
			new Vector2[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
		});

		public Vector2[] points
		{
			get { return pathCount > 0 ? (Vector2[])paths[0].Clone() : new Vector2[0]; }
			set { SetPath(0, value); }
		}

		public int pathCount
		{
			get { return paths.Count; }
			set
			{
				while (paths.Count < value)
					paths.Add(new Vector2[0]);
				if (paths.Count > value)
					paths.RemoveRange(value, paths.Count - value);
			}
		}

		public Vector2[] GetPath(int index)
		{
			return (Vector2[])paths[index].Clone();
		}

		public void SetPath(int index, Vector2[] points)
		{
			if (index >= paths.Count)
				pathCount = index + 1;
			paths[index] = (Vector2[])points.Clone();
		}

		internal override void ResetForClone()
		{
			base.ResetForClone();
			paths = new List<Vector2[]>(paths);
		}

		internal override Shape2D WorldShape()
		{
			List<Vector2[]> world = new List<Vector2[]>();
			foreach (Vector2[] path in paths)
			{
				Vector2[] w = new Vector2[path.Length];
				for (int i = 0; i < path.Length; i++)
					w[i] = WorldPoint(offset + path[i]);
				world.Add(w);
			}
			return Shape2D.Polygon(world);
		}
	}

	/// A collider's shape in world x/y: a circle, or closed outline paths.
	internal sealed class Shape2D
	{
		internal bool isCircle;
		internal Vector2 center;
		internal float radius;
		internal List<Vector2[]> paths;
		internal Vector2 min;
		internal Vector2 max;

		internal static Shape2D Circle(Vector2 center, float radius)
		{
			Shape2D s = new Shape2D();
			s.isCircle = true;
			s.center = center;
			s.radius = radius;
			s.min = center - new Vector2(radius, radius);
			s.max = center + new Vector2(radius, radius);
			return s;
		}

		internal static Shape2D Polygon(List<Vector2[]> paths)
		{
			Shape2D s = new Shape2D();
			s.paths = paths;
			s.min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
			s.max = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
			foreach (Vector2[] path in paths)
			{
				foreach (Vector2 p in path)
				{
					s.min = new Vector2(Math.Min(s.min.x, p.x), Math.Min(s.min.y, p.y));
					s.max = new Vector2(Math.Max(s.max.x, p.x), Math.Max(s.max.y, p.y));
				}
			}
			return s;
		}

		internal bool Contains(Vector2 p)
		{
			if (isCircle)
				return (p - center).sqrMagnitude <= radius * radius;
			if (p.x < min.x || p.x > max.x || p.y < min.y || p.y > max.y)
				return false;
			bool inside = false;
			foreach (Vector2[] path in paths)
			{
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
				{
					Vector2 a = path[i];
					Vector2 b = path[j];
					if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
						inside = !inside;
				}
			}
			return inside;
		}

		/// Distance along the (unit) direction to where the ray enters the shape, 0 when the origin is inside.
		internal bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out float distance)
		{
			distance = 0f;
			if (Contains(origin))
				return true;
			if (dir.sqrMagnitude == 0f)
				return false;
			float best = float.PositiveInfinity;
			if (isCircle)
			{
				Vector2 oc = origin - center;
				float b = Vector2.Dot(oc, dir);
				float c = Vector2.Dot(oc, oc) - radius * radius;
				float h = b * b - c;
				if (h >= 0f && b <= 0f)
					best = -b - (float)Math.Sqrt(h);
			}
			else
			{
				foreach (Vector2[] path in paths)
				{
					for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
					{
						float t;
						if (RaySegment(origin, dir, path[j], path[i], out t) && t < best)
							best = t;
					}
				}
			}
			if (best > maxDistance)
				return false;
			distance = best;
			return true;
		}

		static float Cross(Vector2 a, Vector2 b)
		{
			return a.x * b.y - a.y * b.x;
		}

		static bool RaySegment(Vector2 o, Vector2 d, Vector2 a, Vector2 b, out float t)
		{
			Vector2 e = b - a;
			float denom = Cross(d, e);
			t = 0f;
			if (Math.Abs(denom) < 1E-09f)
				return false;
			Vector2 ao = a - o;
			t = Cross(ao, e) / denom;
			float u = Cross(ao, d) / denom;
			return t >= 0f && u >= 0f && u <= 1f;
		}

		static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
		{
			Vector2 r = b - a;
			Vector2 s = d - c;
			float denom = Cross(r, s);
			Vector2 ca = c - a;
			if (Math.Abs(denom) < 1E-09f)
				return false;
			float t = Cross(ca, s) / denom;
			float u = Cross(ca, r) / denom;
			return t >= 0f && t <= 1f && u >= 0f && u <= 1f;
		}

		static float SegmentDistanceSq(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float len = ab.sqrMagnitude;
			float t = len > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len) : 0f;
			return (p - (a + ab * t)).sqrMagnitude;
		}

		internal bool Overlaps(Shape2D other)
		{
			if (max.x < other.min.x || other.max.x < min.x || max.y < other.min.y || other.max.y < min.y)
				return false;
			if (isCircle && other.isCircle)
			{
				float r = radius + other.radius;
				return (center - other.center).sqrMagnitude <= r * r;
			}
			if (isCircle)
				return other.OverlapsCircle(center, radius);
			if (other.isCircle)
				return OverlapsCircle(other.center, other.radius);
			foreach (Vector2[] pa in paths)
			{
				for (int i = 0, j = pa.Length - 1; i < pa.Length; j = i++)
				{
					foreach (Vector2[] pb in other.paths)
					{
						for (int k = 0, l = pb.Length - 1; k < pb.Length; l = k++)
						{
							if (SegmentsCross(pa[j], pa[i], pb[l], pb[k]))
								return true;
						}
					}
				}
			}
			return AnyPointInside(other) || other.AnyPointInside(this);
		}

		bool AnyPointInside(Shape2D other)
		{
			foreach (Vector2[] path in paths)
			{
				if (path.Length > 0 && other.Contains(path[0]))
					return true;
			}
			return false;
		}

		bool OverlapsCircle(Vector2 c, float r)
		{
			if (Contains(c))
				return true;
			foreach (Vector2[] path in paths)
			{
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
				{
					if (SegmentDistanceSq(c, path[j], path[i]) <= r * r)
						return true;
				}
			}
			return false;
		}
	}
}
