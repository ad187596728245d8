namespace com.puzzle.minigame.manager
{
    /// <summary>
    /// Free is zero, so an unset source reads as a subscription claim.
    /// </summary>
    public enum FromType
    {
        Free, //订阅领取
        Rewarded, //广告领取
        PaidMoney, //购买
        PaidGold, //非广告和购买。用金币兑换某物
    }
}
