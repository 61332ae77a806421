using UnityEngine;
using System;

/// <summary>
/// The hero's navigation agent: PolyNavAgent with a speed setting, and moves to an item's stand
/// position or to a point. BulbBoy stores the stand position of the item it walks to in
/// itemStandHelper before the move system asks for a path to that item.
/// </summary>
public class CustomPolyNavAgent : PolyNavAgent
{
	public Vector3 itemStandHelper;

	public float speed
	{
		get
		{
			return maxSpeed;
		}
		set
		{
			maxSpeed = value;
		}
	}

	/// <summary>
	/// True when target is farther away (on x and y) than the stopping distance.
	/// </summary>
	public bool ShouldMove(Vector3 target)
	{
		return Globals.Vector3DistanceXY(transform.position, target) > stoppingDistance;
	}

	public void SetDestination(AItem item, Action<bool> onArrived)
	{
		SetDestination(new Vector2(itemStandHelper.x, itemStandHelper.y), onArrived);
	}

	public void SetDestinationToPosition(Vector3 position, Action<bool> onArrived)
	{
		SetDestination(new Vector2(position.x, position.y), onArrived);
	}
}
