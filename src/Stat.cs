/// <summary>
/// Names the tracked player statistics. Each member's position fixes its integer value, counting up
/// from None at zero, so inserting a member shifts every later value.
/// </summary>
public enum Stat
{
	None = 0,
	
	// the order of these dictates what shows up in the gui
	Coins,			//1
	Multiplier,		//2
	Version,
	
	LastRun_Score,
	LastRun_Coins,
	LastRun_Medal,
	LastRun_HangTime,
	
	BestRun_Score,
	BestRun_Coins,
	BestRun_HangTime,
	Total_Games,//11
	Total_Coins,

	Total_HangTime,
	Total_Time,
	Total_Tricks,
	Total_SkiTricks,
	Total_SnowboardTricks,
	Total_AirTricks,
	Total_RailTricks,
	Total_Bails,
	Total_SkiBails,
	Total_SnowboardBails,
	Total_AirBails,
	Total_Medals,

	Total_GoldMedals,
	Total_SilverMedals,
	Total_BronzeMedals,

	Total_BoostDoublePoints,
	Total_BoostDoubleCash,

	Average_Score,
	Average_Coins,
	Average_Medal,
	Average_HangTime,
	Average_Bails,
	Average_Tricks,
	
	LastRun_RailTime,
	BestRun_RailTime,//37
	Total_RailTime,
	Average_RailTime,
	
	/// <summary>
	/// TOTAL_STATS equals 40, one past Average_RailTime, so it counts every member including None.
	/// </summary>
	TOTAL_STATS,
}
