/// <summary>
/// Track numbers for AnimationsFramework.StartAnimation; MainTrack is the base track 0.
/// </summary>
public static class TrackSectionID
{
	public const int MainTrack = 0;
}
