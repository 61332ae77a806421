// Plain stand-in for the Unity engine, written from the game's calls: Rect.
namespace UnityEngine
{
	public struct Rect
	{
		float xMin;
		float yMin;
		float w;
		float h;

		public Rect(float x, float y, float width, float height)
		{
			xMin = x;
			yMin = y;
			w = width;
			h = height;
		}

		public float x
		{
			get { return xMin; }
			set { xMin = value; }
		}

		public float y
		{
			get { return yMin; }
			set { yMin = value; }
		}

		public float width
		{
			get { return w; }
			set { w = value; }
		}

		public float height
		{
			get { return h; }
			set { h = value; }
		}
	}
}
