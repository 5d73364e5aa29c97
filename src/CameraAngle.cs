/// <summary>
/// Four fixed camera views, valued 0 to 3 in declared order.
/// </summary>
public enum CameraAngle
{
	Front,
	Back,
	Left,
    Right,
}
