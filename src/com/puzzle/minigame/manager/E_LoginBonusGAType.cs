/*
 * Declares ten enum values, from clickWatchAd at zero to StartFormMain at nine.
 */
namespace com.puzzle.minigame.manager
{
    public enum E_LoginBonusGAType
    {
        clickWatchAd, clickWatchAd_Complete, clickCheckIn, clickDoubleBonus, clickDoubleBonus_Complete, clickConfirm, clickStart, openFormMain, closeFormMain, StartFormMain
    }
}
