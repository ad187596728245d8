/*
 * Enum of four item categories, Simple through LevelAchieve, valued 0 to 3.
 */
namespace GameItem
{
    public enum ItemJurisdictionBelone
    {
        Simple,
        VIP,
        Eternal,
        LevelAchieve
    }
}
