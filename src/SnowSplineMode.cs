/// <summary>
/// How a snow spline is used.
/// </summary>
public enum SnowSplineMode
{
	SolidCollision = 0,
	OutOfBoundsTriggers = 1,
	DownhillPath = 2
}
