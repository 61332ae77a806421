// Plain stand-in for the Unity engine, written from the game's calls: Random (drawn from System.Random).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random random = new System.Random(0);

		/// A fresh start of the player draws the same numbers each time, so runs repeat.
		internal static void Reset()
		{
			random = new System.Random(0);
		}

		// A number in [0, 1], both ends included.
		public static float value
		{
			get { return (float)(random.Next(0x1000001) / (double)0x1000000); }
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// max excluded; min when both are equal.
		public static int Range(int min, int max)
		{
			if (max > min)
				return min + random.Next(max - min);
			if (max < min)
				return min - random.Next(min - max);
			return min;
		}

		[Obsolete("Use Random.Range instead")]
		public static float RandomRange(float min, float max)
		{
			return Range(min, max);
		}

		[Obsolete("Use Random.Range instead")]
		public static int RandomRange(int min, int max)
		{
			return Range(min, max);
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
						return p;
				}
			}
		}
	}
}
