/// <summary>
/// Rider equipment choice, with explicit values 0 for snowboard and 1 for skis.
/// </summary>
public enum EquipmentType
{
	Snowboard	= 0,
	Skis		= 1
}
