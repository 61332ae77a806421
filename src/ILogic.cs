/// <summary>
/// Marker: an item that runs its own OnLogic each frame.
/// </summary>
public interface ILogic
{
}
