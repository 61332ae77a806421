// Replacement of the Spine plug-in (spine-unity), written from the game's calls: SkeletonRenderer, SkeletonAnimation and their data assets.
using UnityEngine;
using Spine;

public class AtlasAsset : ScriptableObject
{
	public Material[] materials = new Material[0];
}

public class SkeletonDataAsset : ScriptableObject
{
	public AtlasAsset[] atlasAssets = new AtlasAsset[0];
}

/// <summary>
/// Holds the skeleton of the GameObject it is on. The skeleton's data comes from <see cref="SkeletonTable"/> under
/// this GameObject's name; it is built on first use.
/// </summary>
public class SkeletonRenderer : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();
	public string initialSkinName;
	Skeleton skeletonValue;

	public Skeleton skeleton
	{
		get
		{
			if (skeletonValue == null || !ReferenceEquals(skeletonValue.owner, this))
			{
				ResetBase();
			}
			return skeletonValue;
		}
	}

	/// <summary>
	/// Rebuilds the skeleton in its setup pose (the animation state is kept).
	/// </summary>
	public void ResetBase()
	{
		skeletonValue = new Skeleton(SkeletonTable.Get(gameObject.name));
		skeletonValue.owner = this;
	}

	public virtual void Reset()
	{
		ResetBase();
	}
}

/// <summary>
/// A skeleton with an animation state. AnimationName is the animation on track 0; set before the state exists
/// (as a scene does), it is started when the state is built.
/// </summary>
public class SkeletonAnimation : SkeletonRenderer
{
	public bool loop;
	public float timeScale = 1f;
	Spine.AnimationState stateValue;
	string animationName;

	public Spine.AnimationState state
	{
		get
		{
			if (stateValue == null || !ReferenceEquals(stateValue.owner, this))
			{
				BuildState();
			}
			return stateValue;
		}
	}

	public string AnimationName
	{
		get
		{
			if (stateValue == null || !ReferenceEquals(stateValue.owner, this))
			{
				return animationName;
			}
			TrackEntry entry = stateValue.GetCurrent(0);
			return entry == null ? null : entry.animation.name;
		}
		set
		{
			animationName = value;
			if (stateValue == null || !ReferenceEquals(stateValue.owner, this))
			{
				return;
			}
			if (string.IsNullOrEmpty(value))
			{
				stateValue.ClearTrack(0);
			}
			else
			{
				stateValue.SetAnimation(0, value, loop);
			}
		}
	}

	public override void Reset()
	{
		base.Reset();
		BuildState();
	}

	void BuildState()
	{
		stateValue = new Spine.AnimationState(new AnimationStateData(skeleton.data));
		stateValue.owner = this;
		if (!string.IsNullOrEmpty(animationName))
		{
			stateValue.SetAnimation(0, animationName, loop);
		}
	}

	void Update()
	{
		Update(Time.deltaTime);
	}

	/// <summary>
	/// Advances the animation state by delta seconds times timeScale.
	/// </summary>
	public virtual void Update(float delta)
	{
		state.Update(delta * timeScale);
	}
}
