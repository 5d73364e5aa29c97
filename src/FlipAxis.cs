/// <summary>
/// Coordinate planes named by their two axes, with None as the last value.
/// </summary>
public enum FlipAxis
{
	YZ,
	XZ,
	XY,
	None
}
