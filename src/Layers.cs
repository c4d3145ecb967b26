/// <summary>
/// Layer numbers 8 to 11 for ground, obstacles, TNT and passengers.
/// </summary>
public static class Layers
{
	public const int groundLayer = 8;
	public const int obstacleLayer = 9;
	public const int TNTLayer = 10;
	public const int immigrantLayer = 11;
}
