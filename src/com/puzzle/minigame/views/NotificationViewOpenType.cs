namespace com.puzzle.minigame.views
{
    /// <summary>
    /// NoCoin is zero, and the comments beside the members give each prompt's meaning.
    /// </summary>
    public enum NotificationViewOpenType
    {
		NoCoin,        // 金币不足提示
		GetBonus,      // 获得通报提示
		GetCoin,       // 领取金币提示
		Get3Star,      // 三星获取提示
		WinPop,        // 通关弹窗
		OverSliceCount,// 超出最大次数提示
		BonusNotice,   // 奖金提示
		VipGiftGoldPop // 会员礼包金币弹窗
	}
}
