/*
 * Animates a Spine weed by driving its chain of SkeletonUtility bones. Start walks root/bone,
 * bone2, bone3, ..., each nested in the one before, until a name is missing, and wraps each in a
 * WeedBone. Update works only while the main camera is within 12 units vertically and 16
 * horizontally. It swings every bone on a sine, and shifts each bone after the first sideways by a
 * push that begins when that bone's MoveThrough reports a left or right cross.
 */
using System.Collections.Generic;
using UnityEngine;

public class mono_3_01_Weed : MonoBehaviour 
{
	private SkeletonAnimation skeletonAnimation;

	private List<WeedBone> bones = new List<WeedBone>();

	private void Start()
	{
		skeletonAnimation = this.GetComponent<SkeletonAnimation> ();

		Transform actualTransform = this.transform.FindChild("SkeletonUtility-Root").FindChild("root");
		int i = 1;

		while (true) 
		{
			// The first bone is named plain bone, the later ones bone2, bone3 and so on.
			string boneName = "bone";
			if(i > 1)
			{
				boneName += i;
			}

			Transform tr = actualTransform.FindChild(boneName);

			if(tr == null)
			{
				break;
			}
			
			GameObject go = tr.gameObject;
			bones.Add(new WeedBone(go));
			// The next search runs inside the bone just found, so the scan follows nested
			// children, not siblings.
			actualTransform = go.transform;

			i++;
		}
	}

	private float time;
	private void Update () 
	{
		// time advances even off screen, so the sway phase keeps running while bone updates are
		// skipped.
		time += Time.deltaTime;

		if (Mathf.Abs (Camera.main.transform.position.y - this.transform.position.y) < 12.0f) 
		{
			if (Mathf.Abs (Camera.main.transform.position.x - this.transform.position.x) < 16.0f) 
			{
				for (int i = 0; i < bones.Count; i++) 
				{
					bones[i].UpdateRotation(i, time);
					
					bones[i].UpdatePosition(i);
				}
			}
		}
	}
}

/// <summary>
/// Holds one weed bone, its rest position and the state of its current sideways push.
/// </summary>
public class WeedBone
{
	public GameObject bone;
	public MoveThrough moveThrough;

	public Vector3 startPosition;
	public Vector3 offset;

	/// <summary>
	/// -1 means no push is running; from 0 to 1 it is the progress of the current push.
	/// </summary>
	public float forceProgress = -1;
	public float forceDirection;
	public float forceStrenght;

	private Vector3 rot;

	public WeedBone(GameObject go)
	{
		this.bone = go;
		this.moveThrough = this.bone.GetComponent<MoveThrough>();

		forceProgress = -1;

		startPosition = bone.transform.position;
	}

	public float CalculateForce()
	{
		if(moveThrough != null)
		{
			// A new cross can start a push only when none is running or the current one is past
			// 90%.
			if(forceProgress == -1 || forceProgress > 0.9f)
			{
				int direction = 0;
				if(moveThrough.leftCross)
				{
					direction = -1;
				}
				else if(moveThrough.rightCross)
				{
					direction = 1;
				}

				if(direction != 0)
				{
					forceProgress = 0.0f;
					forceDirection = direction;
					forceStrenght = moveThrough.crossStrenght;
				}
			}
		}

		if(forceProgress >= 0.0f)
		{
			// One push lasts 4 seconds.
			Globals.IncrementProgress(ref forceProgress, 4, -1);

			float tmpForceStrenght1D = 0.0f;
			// The first 30% of a push rises along a quarter sine from 0 to 1, and the rest falls
			// back to 0 along a half cosine. At progress 0.65, p2 = 1 and the strength is (sin(pi)
			// + 1) / 2 = 0.5.
			if(forceProgress < 0.3f)
			{
				float p1 = forceProgress / 0.3f;
				tmpForceStrenght1D = Mathf.Sin(p1 * Mathf.PI / 2);
			}
			else
			{
				float p2 = 2.0f * ((forceProgress - 0.3f) / 0.7f);
				tmpForceStrenght1D = (Mathf.Sin((1+p2) * Mathf.PI / 2) + 1) / 2;
			}

			if(forceProgress >= 1.0f)
			{
				forceProgress = -1.0f;
				return 0.0f;
			}
			return tmpForceStrenght1D;
		}

		return 0.0f;
	}

	public void UpdateRotation(int i, float time)
	{
		// s is a phase shift taken from the bone's world position, so separate weeds sway out of
		// step.
		float s = bone.transform.position.x * bone.transform.position.y / 5.0f;

		rot = bone.transform.localRotation.eulerAngles;
		// The root bone keeps a 90 degree base. The swing amplitude grows by 8 degrees per bone
		// down the chain (5, 13, 21, ...), and each bone lags the one before it by 4π/5 radians.
		rot.z = (i == 0 ? 90.0f : 0) + (5.0f + i * 8.0f) * Mathf.Sin (time - i * 4f * Mathf.PI / 5 + s);
		bone.transform.localRotation = Quaternion.Euler (rot);
	}

	public void UpdatePosition(int i)
	{
		// The root bone never takes the push, so its offset stays zero and the weed stays
		// anchored.
		if(i != 0)
		{
			offset.x = CalculateForce();
		}

		Vector3 localOffset = offset;
		// forceDirection picks left or right and forceStrenght scales the push; both keep their
		// last values after a push ends, when offset.x is back to 0.
		localOffset.x *= forceDirection * forceStrenght * 1.0f;
		
		bone.transform.position = startPosition + localOffset;
	}
}
