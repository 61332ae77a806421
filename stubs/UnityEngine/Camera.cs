// Plain stand-in for the Unity engine, written from the game's calls: Camera (orthographic screen/world conversion) and TransparencySortMode.
namespace UnityEngine
{
	public enum TransparencySortMode
	{
		Default = 0,
		Perspective = 1,
		Orthographic = 2
	}

	/// Always projects orthographically: the view is 2 * orthographicSize high and aspect times that wide.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public TransparencySortMode transparencySortMode = TransparencySortMode.Default;

		/// The enabled camera on an active GameObject tagged "MainCamera", the newest where there are several (the game's
		/// camera InitManagers instantiates over the scene's); null if none.
		public static Camera main
		{
			get
			{
				Camera found = null;
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (c.enabled && c.gameObject.CompareTag("MainCamera"))
						found = c;
				}
				return found;
			}
		}

		public float aspect
		{
			get { return (float)Screen.width / (float)Screen.height; }
		}

		/// Camera-local point: x, y on the view plane; z the distance in front of the camera.
		Vector3 ScreenToLocal(Vector3 p)
		{
			float x = (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect;
			float y = (p.y / Screen.height * 2f - 1f) * orthographicSize;
			return new Vector3(x, y, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * ScreenToLocal(position);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float x = (local.x / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width;
			float y = (local.y / orthographicSize + 1f) * 0.5f * Screen.height;
			return new Vector3(x, y, local.z);
		}

		/// A ray from the screen point in the camera's plane, going the way the camera looks (+z when not turned).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = position;
			p.z = 0f;
			return new Ray(ScreenToWorldPoint(p), transform.rotation * Vector3.forward);
		}
	}
}
