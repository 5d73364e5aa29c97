/// <summary>
/// Gate kinds, with Invalid at -1 so Cash begins at zero.
/// </summary>
public enum GateType
{
	Invalid = -1,
	Cash,
	Multiplier,
	Points,
	QuickCombo
}
