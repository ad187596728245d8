namespace com.puzzle.minigame.views
{
    /// <summary>
    /// ALL sits last with value 5, so adding members before it changes its number.
    /// </summary>
    public enum VictoryPopViewType
    {
		GetItem,   // 获取物品
		GetVIP,    // 获取VIP会员
		GetBundle, // 获取礼包
		NoCoins,   // 金币不足
		Challenge, // 让你挑战的提示
		ALL 
	}
}
