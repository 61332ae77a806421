// Replacement of the PolyNav 2D navigation plug-in, written from the game's calls: an obstacle cut out of the map.
using UnityEngine;

/// <summary>
/// An obstacle: the polygon of the PolygonCollider2D on its GameObject. It joins the current map while enabled.
/// </summary>
public class PolyNavObstacle : MonoBehaviour
{
	void OnEnable()
	{
		if (PolyNav2D.current != null)
		{
			PolyNav2D.current.AddObstacle(this);
		}
	}

	void OnDisable()
	{
		if (PolyNav2D.current != null)
		{
			PolyNav2D.current.RemoveObstacle(this);
		}
	}

	/// <summary>
	/// True when the world point is inside the obstacle's polygon.
	/// </summary>
	public bool Contains(Vector2 point)
	{
		PolygonCollider2D polygon = GetComponent<PolygonCollider2D>();
		return polygon != null && polygon.OverlapPoint(point);
	}
}
