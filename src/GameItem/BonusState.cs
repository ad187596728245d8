//福袋状态
namespace GameItem
{
    /// <summary>
    /// UnAwarded is 0, the state of any unset value.
    /// </summary>
    public enum BonusState
    {
        UnAwarded, //未领取奖励
        WatchAD,    //未看广告  
        Awarded    //已领取
    }
}
