// Replacement of the PolyNav 2D navigation plug-in, written from the game's calls: the agent that moves to a goal.
using System;
using UnityEngine;

/// <summary>
/// Moves its GameObject straight toward its goal each frame at maxSpeed. On arrival (within stoppingDistance) it
/// calls the destination's callback with true and sends OnDestinationReached to its GameObject. mass and
/// rotateSpeed are held for the callers; the straight mover does not use them.
/// </summary>
public class PolyNavAgent : MonoBehaviour
{
	public float maxSpeed = 3.5f;
	public float mass = 20f;
	public float rotateSpeed = 350f;
	public float stoppingDistance = 0.1f;

	Vector2 goal;
	bool pathActive;
	float speedNow;
	Action<bool> reachedCallback;
	float depth;
	bool depthSet;

	/// <summary>
	/// The depth the object is kept at while moving; until set, the object's own z is kept.
	/// </summary>
	public virtual float z
	{
		get { return depthSet ? depth : transform.position.z; }
		set
		{
			depth = value;
			depthSet = true;
		}
	}

	public virtual Vector2 primeGoal
	{
		get { return goal; }
	}

	public virtual bool hasPath
	{
		get { return pathActive; }
	}

	/// <summary>
	/// maxSpeed while moving, 0 when stopped or arrived.
	/// </summary>
	public virtual float currentSpeed
	{
		get { return speedNow; }
	}

	/// <summary>
	/// Straight-line distance (x, y) to the goal while a path is active, else 0.
	/// </summary>
	public virtual float remainingDistance
	{
		get
		{
			if (!pathActive)
			{
				return 0f;
			}
			Vector3 position = transform.position;
			return Vector2.Distance(new Vector2(position.x, position.y), goal);
		}
	}

	/// <summary>
	/// Starts a move to the goal. Returns false (and calls the callback with false) when the goal is not a valid
	/// point of the current map.
	/// </summary>
	public virtual bool SetDestination(Vector2 goal, Action<bool> callback = null)
	{
		PolyNav2D map = PolyNav2D.current;
		if (map != null && !map.PointIsValid(goal))
		{
			if (callback != null)
			{
				callback(false);
			}
			return false;
		}
		this.goal = goal;
		pathActive = true;
		reachedCallback = callback;
		return true;
	}

	/// <summary>
	/// The game's form: resetSpeed true starts the move from standstill (current speed 0 until the next frame's
	/// step), false keeps the speed the agent has (a re-target in the middle of a chase).
	/// </summary>
	public virtual bool SetDestination(Vector2 goal, bool resetSpeed)
	{
		if (resetSpeed)
		{
			speedNow = 0f;
		}
		return SetDestination(goal, (Action<bool>)null);
	}

	/// <summary>
	/// Drops the path and its callback (the callback is not called).
	/// </summary>
	public virtual void Stop()
	{
		pathActive = false;
		speedNow = 0f;
		reachedCallback = null;
	}

	protected virtual void Update()
	{
		if (!pathActive)
		{
			speedNow = 0f;
			return;
		}
		Vector3 position = transform.position;
		float dx = goal.x - position.x;
		float dy = goal.y - position.y;
		float distance = (float)Math.Sqrt(dx * dx + dy * dy);
		if (distance > stoppingDistance)
		{
			float step = maxSpeed * Time.deltaTime;
			if (step >= distance)
			{
				position.x = goal.x;
				position.y = goal.y;
			}
			else
			{
				position.x += dx / distance * step;
				position.y += dy / distance * step;
			}
			position.z = z;
			transform.position = position;
			speedNow = maxSpeed;
			distance = Math.Max(0f, distance - step);
		}
		if (distance <= stoppingDistance)
		{
			Arrive();
		}
	}

	void Arrive()
	{
		Action<bool> callback = reachedCallback;
		pathActive = false;
		speedNow = 0f;
		reachedCallback = null;
		if (callback != null)
		{
			callback(true);
		}
		gameObject.SendMessage("OnDestinationReached", SendMessageOptions.DontRequireReceiver);
	}
}
