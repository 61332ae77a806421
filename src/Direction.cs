/// <summary>
/// Facing values for AMoveComponent.direction, which FlipX uses as the sign of the x scale.
/// </summary>
public static class Direction
{
	public const int Left = -1;
	public const int Right = 1;
}
