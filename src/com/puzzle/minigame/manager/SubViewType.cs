/*
 * Declares three enum values, sub1, sub2 and nosub, numbered zero to two.
 */
namespace com.puzzle.minigame.manager
{
    public enum SubViewType
    {
        sub1, sub2, nosub
    }
}
