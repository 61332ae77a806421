/// <summary>
/// One looping animation AnimationsFramework remembers for a save: the track, the animation name
/// and the time scale it was started with. Two entries are equal when track and name match, so
/// restarting the same loop on the same track is not recorded twice.
/// </summary>
[System.Serializable]
public class AnimationState
{
	public int track;
	public string name;
	public float timeScale;

	public AnimationState()
	{
	}

	public AnimationState(int track, string name, float timeScale)
	{
		this.track = track;
		this.name = name;
		this.timeScale = timeScale;
	}

	public override bool Equals(object obj)
	{
		AnimationState other = obj as AnimationState;
		if (other == null)
		{
			return false;
		}
		return track == other.track && name == other.name;
	}

	public override int GetHashCode()
	{
		return track * 31 + (name == null ? 0 : name.GetHashCode());
	}
}
