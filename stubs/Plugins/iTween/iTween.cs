// Replacement of the iTween plug-in, written from the game's calls: MoveTo along paths over frames, PutOnPath, PathLength, Stop and the easing functions.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Paths are interpolated as Catmull-Rom splines through their points, each segment taking an equal share of
/// the percentage (0 = first point, 1 = last point); the ends are extended by mirroring their neighbour.
/// </summary>
public static class iTween
{
	public enum EaseType
	{
		linear,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeOutQuad,
		easeOutCubic,
		easeOutExpo,
		/// Linear over the first half, then an exponential ease-out over the second half.
		linearInExpoOut
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>
	/// Moves the object over "time" seconds (default 1) along "path" (Vector3[], world points), or straight to
	/// "position" (Vector3 or Transform), eased by "easetype" (EaseType or its name; default easeOutExpo). The
	/// move starts from where the object is. When done, the "oncomplete" method is sent by SendMessage to
	/// "oncompletetarget" (default the moved object). A new MoveTo replaces one running on the object.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		List<Vector3> nodes = new List<Vector3>();
		Vector3 start = target.transform.position;
		nodes.Add(start);
		if (args.Contains("path"))
		{
			foreach (Vector3 p in (Vector3[])args["path"])
			{
				if (nodes.Count > 1 || p != start)
				{
					nodes.Add(p);
				}
			}
		}
		else if (args.Contains("position"))
		{
			object position = args["position"];
			nodes.Add(position is Transform ? ((Transform)position).position : (Vector3)position);
		}

		Stop(target);
		iTweenMover mover = target.AddComponent<iTweenMover>();
		mover.nodes = nodes.ToArray();
		mover.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		mover.easeType = EaseType.easeOutExpo;
		if (args.Contains("easetype"))
		{
			object ease = args["easetype"];
			mover.easeType = ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true) : (EaseType)ease;
		}
		mover.oncomplete = args.Contains("oncomplete") ? (string)args["oncomplete"] : null;
		mover.oncompletetarget = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
	}

	/// <summary>
	/// Ends every MoveTo running on the object (no oncomplete is sent).
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTweenMover mover in target.GetComponents<iTweenMover>())
		{
			mover.stopped = true;
			UnityEngine.Object.Destroy(mover);
		}
	}

	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}

	public static void PutOnPath(Transform target, Vector3[] path, float percent)
	{
		target.position = PointOnPath(path, percent);
	}

	/// <summary>
	/// Length of the path's curve, measured over 20 steps per segment.
	/// </summary>
	public static float PathLength(Vector3[] path)
	{
		float length = 0f;
		int steps = (path.Length - 1) * 20;
		Vector3 previous = PointOnPath(path, 0f);
		for (int i = 1; i <= steps; i++)
		{
			Vector3 point = PointOnPath(path, (float)i / steps);
			length += Vector3.Distance(previous, point);
			previous = point;
		}
		return length;
	}

	/// <summary>
	/// The point at percent (clamped to 0..1) along the path.
	/// </summary>
	internal static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		int count = path.Length;
		if (count == 1)
		{
			return path[0];
		}
		percent = Mathf.Clamp01(percent);
		int sections = count - 1;
		int section = Math.Min((int)Math.Floor(percent * sections), sections - 1);
		float u = percent * sections - section;
		Vector3 b = path[section];
		Vector3 c = path[section + 1];
		Vector3 a = section > 0 ? path[section - 1] : b + (b - c);
		Vector3 d = section + 2 < count ? path[section + 2] : c + (c - b);
		float u2 = u * u;
		float u3 = u2 * u;
		return 0.5f * ((-u3 + 2f * u2 - u) * a + (3f * u3 - 5f * u2 + 2f) * b + (-3f * u3 + 4f * u2 + u) * c + (u3 - u2) * d);
	}

	/// <summary>
	/// The eased value between start and end at value (0..1) for that ease type.
	/// </summary>
	public static float Evaluate(EaseType type, float start, float end, float value)
	{
		switch (type)
		{
			case EaseType.easeInSine:
				return easeInSine(start, end, value);
			case EaseType.easeOutSine:
				return easeOutSine(start, end, value);
			case EaseType.easeInOutSine:
				return easeInOutSine(start, end, value);
			case EaseType.easeOutQuad:
				return easeOutQuad(start, end, value);
			case EaseType.easeOutCubic:
				return easeOutCubic(start, end, value);
			case EaseType.easeOutExpo:
				return easeOutExpo(start, end, value);
			case EaseType.linearInExpoOut:
				return linearInExpoOut(start, end, value);
			default:
				return linear(start, end, value);
		}
	}

	public static float linear(float start, float end, float value)
	{
		return start + (end - start) * value;
	}

	public static float easeInQuad(float start, float end, float value)
	{
		return start + (end - start) * value * value;
	}

	public static float easeOutQuad(float start, float end, float value)
	{
		return start + (end - start) * value * (2f - value);
	}

	public static float easeInCubic(float start, float end, float value)
	{
		return start + (end - start) * value * value * value;
	}

	public static float easeOutCubic(float start, float end, float value)
	{
		float v = value - 1f;
		return start + (end - start) * (v * v * v + 1f);
	}

	public static float easeInSine(float start, float end, float value)
	{
		return start + (end - start) * (1f - (float)Math.Cos(value * Math.PI * 0.5));
	}

	public static float easeOutSine(float start, float end, float value)
	{
		return start + (end - start) * (float)Math.Sin(value * Math.PI * 0.5);
	}

	public static float easeInOutSine(float start, float end, float value)
	{
		return start + (end - start) * 0.5f * (1f - (float)Math.Cos(value * Math.PI));
	}

	public static float easeOutExpo(float start, float end, float value)
	{
		if (value >= 1f)
		{
			return end;
		}
		return start + (end - start) * (1f - (float)Math.Pow(2.0, -10.0 * value));
	}

	public static float linearInExpoOut(float start, float end, float value)
	{
		if (value < 0.5f)
		{
			return linear(start, end, value);
		}
		float middle = linear(start, end, 0.5f);
		return easeOutExpo(middle, end, (value - 0.5f) * 2f);
	}

	public static float easeOutBack(float start, float end, float value)
	{
		const float overshoot = 1.70158f;
		float v = value - 1f;
		return start + (end - start) * (v * v * ((overshoot + 1f) * v + overshoot) + 1f);
	}

	public static float easeOutBounce(float start, float end, float value)
	{
		float v = value;
		float f;
		if (v < 1f / 2.75f)
		{
			f = 7.5625f * v * v;
		}
		else if (v < 2f / 2.75f)
		{
			v -= 1.5f / 2.75f;
			f = 7.5625f * v * v + 0.75f;
		}
		else if (v < 2.5f / 2.75f)
		{
			v -= 2.25f / 2.75f;
			f = 7.5625f * v * v + 0.9375f;
		}
		else
		{
			v -= 2.625f / 2.75f;
			f = 7.5625f * v * v + 0.984375f;
		}
		return start + (end - start) * f;
	}

	public static float easeInBounce(float start, float end, float value)
	{
		return start + (end - start) - easeOutBounce(0f, end - start, 1f - value);
	}

	public static float easeOutElastic(float start, float end, float value)
	{
		if (value <= 0f)
		{
			return start;
		}
		if (value >= 1f)
		{
			return end;
		}
		const float period = 0.3f;
		double f = Math.Pow(2.0, -10.0 * value) * Math.Sin((value - period / 4f) * (2.0 * Math.PI) / period) + 1.0;
		return start + (end - start) * (float)f;
	}
}

/// <summary>
/// One running iTween.MoveTo: moves its GameObject along the nodes each frame and sends oncomplete at the end.
/// </summary>
public class iTweenMover : MonoBehaviour
{
	internal Vector3[] nodes;
	internal float time;
	internal iTween.EaseType easeType;
	internal string oncomplete;
	internal GameObject oncompletetarget;
	internal bool stopped;
	float elapsed;

	void Update()
	{
		if (stopped)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		transform.position = iTween.PointOnPath(nodes, iTween.Evaluate(easeType, 0f, 1f, t));
		if (t >= 1f)
		{
			stopped = true;
			Destroy(this);
			if (oncomplete != null && oncompletetarget != null)
			{
				oncompletetarget.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
