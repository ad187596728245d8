/*
 * Declares two enum values, GameItem as zero and UnlockPage as one.
 */
namespace com.puzzle.minigame.manager
{
    public enum PainFor
    {
        GameItem, UnlockPage
    }
}
