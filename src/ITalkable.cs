/// <summary>
/// Marker: a character the hero can talk to.
/// </summary>
public interface ITalkable
{
}
