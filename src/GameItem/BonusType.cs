//福袋奖励类型
namespace GameItem
{
    /// <summary>
    /// Three reward kinds in order coin, skin and both, valued 0 to 2.
    /// </summary>
    public enum BonusType  
    {
        coin,
        skin,
        both
    }
}
