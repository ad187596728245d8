/// <summary>
/// Enumerations for ad formats, named ad placements and ad lifecycle events, plus one constant
/// holding a leaderboard id.
/// </summary>
public enum AdType
{
	BANNER,
	INTERSTITIAL,
	REWARDVIDEO,
	NATIVE,
	UNKNOWN,
}

public enum AdName
{
	Reward, 
	Inter_win, 
	Inter_fail, 
	Native_pause,
	Native_exit,
	Banner,
	Inter_home,
	Inter_back,
	UNKNOWN,
}

public enum AdAction
{
	READY,
	SHOWN,
	OPENED,
	CLOSED,
	ERROR,
	REWARDED
}

public static class GPGSIds
{
	public const string leaderboard_level = "LEADERBOARD_LEVEL_ID";
}
