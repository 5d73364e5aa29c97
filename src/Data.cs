/// <summary>
/// Ids of managed entries by name.
/// </summary>
public static class Data
{
	/// <summary>
	/// The equipment values are the slot ids; SkiBoots is the slot filled for a rider who is not
	/// a skier, the snowboard slot. The challenge id is a plain number of this project's data.
	/// </summary>
	public enum ManagedEnum
	{
		Equipment_Equipment_CharacterSkin = GameManager.slot_Character,
		Equipment_Equipment_Skis = GameManager.slot_Skis,
		Equipment_Equipment_SkiBoots = GameManager.slot_Snowboard,
		Settings_Challenge_ChallengeFriend = 101,
	}
}
