/// <summary>
/// Marker: an item that reacts when the hero touches it.
/// </summary>
public interface ITouchable
{
}
