/// <summary>
/// Where a scene named by SceneNameAttribute lives.
/// </summary>
public enum SceneScope
{
	SubRoom
}
