/*
 * Declares fourteen enum values, from Spin at zero to paid at thirteen.
 */
namespace com.puzzle.minigame.manager
{
    public enum EventConfigJsonItemType
    {
        Spin, DailyGift, IAP, FreeCoin, UnlockChapter, DrawHat, DrawGlass, DrawWeapon, DrawRole, promote, SignIn, free, rewarded, paid
    }
}
