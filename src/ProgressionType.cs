/// <summary>
/// Ids of the challenges scored from menus (plain numbers of this project's data).
/// </summary>
public static class ProgressionType
{
	public const int Challenge_Explore_Follow = 102;
	public const int Challenge_Gear_Skis = 103;
	public const int Challenge_Gear_Snowboards = 104;
	public const int Challenge_Gear_Special = 105;
}
