/// <summary>
/// Axis along which a UI list lays out its items.
/// </summary>
public enum MUIListDirection
{
	Vertical,
	Horizontal
}
