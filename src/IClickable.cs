/// <summary>
/// Marker: an item that reacts to a click with OnClick.
/// </summary>
public interface IClickable
{
}
