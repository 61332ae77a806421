// Replacement of the PolyNav 2D navigation plug-in, written from the game's calls: the map (master polygon and obstacles).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The navigation map: the walkable area is the PolygonCollider2D on its GameObject (the master collider),
/// minus the polygons of the enabled obstacles registered with it.
/// </summary>
public class PolyNav2D : MonoBehaviour
{
	static PolyNav2D currentMap;
	List<PolyNavObstacle> obstacles = new List<PolyNavObstacle>();

	/// <summary>
	/// The live map (the last one woken, else the first found on an active GameObject).
	/// </summary>
	public static PolyNav2D current
	{
		get
		{
			if (currentMap == null)
			{
				currentMap = FindObjectOfType<PolyNav2D>();
			}
			return currentMap;
		}
	}

	/// <summary>
	/// The PolygonCollider2D on the current map's GameObject, or null.
	/// </summary>
	public static PolygonCollider2D masterCollider
	{
		get
		{
			PolyNav2D map = current;
			return map == null ? null : map.GetComponent<PolygonCollider2D>();
		}
	}

	void Awake()
	{
		currentMap = this;
		foreach (PolyNavObstacle obstacle in FindObjectsOfType<PolyNavObstacle>())
		{
			if (obstacle.enabled)
			{
				AddObstacle(obstacle);
			}
		}
	}

	public void AddObstacle(PolyNavObstacle obstacle)
	{
		if (!obstacles.Contains(obstacle))
		{
			obstacles.Add(obstacle);
		}
	}

	public void RemoveObstacle(PolyNavObstacle obstacle)
	{
		obstacles.Remove(obstacle);
	}

	/// <summary>
	/// True when the world point is inside the master polygon (or there is no master collider) and outside every
	/// enabled obstacle.
	/// </summary>
	public bool PointIsValid(Vector2 point)
	{
		PolygonCollider2D master = GetComponent<PolygonCollider2D>();
		if (master != null && !master.OverlapPoint(point))
		{
			return false;
		}
		foreach (PolyNavObstacle obstacle in obstacles)
		{
			if (obstacle != null && obstacle.isActiveAndEnabled && obstacle.Contains(point))
			{
				return false;
			}
		}
		return true;
	}
}
