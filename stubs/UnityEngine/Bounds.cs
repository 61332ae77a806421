// Plain stand-in for the Unity engine, written from the game's calls: Bounds (an axis-aligned box).
namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 c;
		Vector3 e;

		public Bounds(Vector3 center, Vector3 size)
		{
			c = center;
			e = size * 0.5f;
		}

		public Vector3 center
		{
			get { return c; }
			set { c = value; }
		}

		public Vector3 size
		{
			get { return e * 2f; }
			set { e = value * 0.5f; }
		}

		public Vector3 extents
		{
			get { return e; }
			set { e = value; }
		}

		public Vector3 min
		{
			get { return c - e; }
		}

		public Vector3 max
		{
			get { return c + e; }
		}

		// Slab test; distance along the ray to where it enters the box (0 when it starts inside).
		internal bool IntersectRay(Ray ray, out float distance)
		{
			float tMin = float.NegativeInfinity;
			float tMax = float.PositiveInfinity;
			Vector3 lo = min;
			Vector3 hi = max;
			float[] o = new float[] { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = new float[] { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] l = new float[] { lo.x, lo.y, lo.z };
			float[] h = new float[] { hi.x, hi.y, hi.z };
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (o[i] < l[i] || o[i] > h[i])
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (l[i] - o[i]) / d[i];
				float t2 = (h[i] - o[i]) / d[i];
				if (t1 > t2)
				{
					float s = t1;
					t1 = t2;
					t2 = s;
				}
				if (t1 > tMin)
					tMin = t1;
				if (t2 < tMax)
					tMax = t2;
			}
			if (tMax < tMin || tMax < 0f)
			{
				distance = 0f;
				return false;
			}
			distance = tMin > 0f ? tMin : 0f;
			return true;
		}
	}
}
