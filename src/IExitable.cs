/// <summary>
/// Marker: an item that leads out of the scene (doors, returns from close-ups).
/// </summary>
public interface IExitable
{
}
