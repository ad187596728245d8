/*
 * Declares two enum values, enter as zero and click as one.
 */
namespace com.puzzle.minigame.manager
{
    public enum VipGiftEnterType
    {
        enter, click
    }
}
