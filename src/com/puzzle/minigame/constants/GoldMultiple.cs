namespace com.puzzle.minigame.constants
{
    /// <summary>
    /// The prize pools of the victory wheel. The value is also the wheel slot before the shuffle, so
    /// BOSS, the skin, is slot 0 and the coin pools of 75, 100 and 125 follow.
    /// </summary>
    public enum GoldMultiple
    {
        BOSS = 0,
        Normal = 1,
        Fever = 2,
        Magic = 3
    }
}
