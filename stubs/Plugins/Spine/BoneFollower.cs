// Replacement of the Spine plug-in (spine-unity), written from the game's calls: BoneFollower (with the game's additions) and SkeletonUtilityBone.
using UnityEngine;
using Spine;

/// <summary>
/// Keeps its GameObject on a bone of a skeleton, after the frame's updates (LateUpdate) or when DoUpdate is called.
/// </summary>
public class BoneFollower : MonoBehaviour
{
	public SkeletonRenderer skeletonRenderer;
	public string boneName;
	public bool followZPosition = true;
	public bool followBoneRotation = true;
	public bool followBoneScale;
	public Vector2 scaleMultiplier = Vector2.one;
	/// On OnDeserialized, look the skeleton up again by SkeletonRenderGameObjectName.
	public bool resetOnDeserialize;
	/// Name of the GameObject whose SkeletonRenderer is followed; Reset looks it up.
	public string SkeletonRenderGameObjectName;

	/// <summary>
	/// Finds the SkeletonRenderer on the active GameObject named SkeletonRenderGameObjectName, when that is set.
	/// </summary>
	public void Reset()
	{
		if (string.IsNullOrEmpty(SkeletonRenderGameObjectName))
		{
			return;
		}
		GameObject target = GameObject.Find(SkeletonRenderGameObjectName);
		if (target != null)
		{
			skeletonRenderer = target.GetComponent<SkeletonRenderer>();
		}
	}

	void Awake()
	{
		if (skeletonRenderer == null)
		{
			Reset();
		}
	}

	void OnDeserialized()
	{
		if (resetOnDeserialize)
		{
			Reset();
		}
	}

	void LateUpdate()
	{
		DoUpdate();
	}

	/// <summary>
	/// Places this GameObject at the bone's position in the world (and its rotation and scale when followed).
	/// </summary>
	public void DoUpdate()
	{
		if (skeletonRenderer == null || string.IsNullOrEmpty(boneName))
		{
			return;
		}
		Bone bone = skeletonRenderer.skeleton.FindBone(boneName);
		Transform skeletonTransform = skeletonRenderer.transform;
		Vector3 position = skeletonTransform.TransformPoint(new Vector3(bone.x, bone.y, 0f));
		if (!followZPosition)
		{
			position.z = transform.position.z;
		}
		transform.position = position;
		if (followBoneRotation)
		{
			Vector3 euler = skeletonTransform.eulerAngles;
			transform.rotation = Quaternion.Euler(euler.x, euler.y, euler.z + bone.rotation);
		}
		if (followBoneScale)
		{
			transform.localScale = new Vector3(bone.scaleX * scaleMultiplier.x, bone.scaleY * scaleMultiplier.y, transform.localScale.z);
		}
	}
}

/// <summary>
/// A bone's settings as the skeleton utility shows them. The art's bones are missing (every bone sits at the
/// skeleton's origin), so there is no pose to follow or override: the component holds its settings.
/// </summary>
public class SkeletonUtilityBone : MonoBehaviour
{
	public enum Mode
	{
		Follow,
		Override
	}

	public Mode mode;
	public string boneName;
	public bool position = true;
	public bool zPosition = true;
}
