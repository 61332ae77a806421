// Plain stand-in for the Unity engine, written from the game's calls: Ray.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 o;
		Vector3 d;

		public Ray(Vector3 origin, Vector3 direction)
		{
			o = origin;
			d = direction.normalized;
		}

		public Vector3 origin
		{
			get { return o; }
			set { o = value; }
		}

		public Vector3 direction
		{
			get { return d; }
			set { d = value.normalized; }
		}

		public Vector3 GetPoint(float distance)
		{
			return o + d * distance;
		}
	}
}
