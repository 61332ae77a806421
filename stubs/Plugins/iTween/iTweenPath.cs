// Replacement of the iTween Visual Path Editor plug-in, written from the game's calls: named paths placed in a level.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named path: its nodes are world positions.
/// </summary>
public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	/// <summary>
	/// The nodes of the path of that name (names compared ignoring case) on an active GameObject, or null when
	/// there is none.
	/// </summary>
	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath path in FindObjectsOfType<iTweenPath>())
		{
			if (string.Equals(path.pathName, requestedName, StringComparison.OrdinalIgnoreCase))
			{
				return path.nodes.ToArray();
			}
		}
		return null;
	}
}
