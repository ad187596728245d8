/*
 * Declares three enum values, show, click and purchase, numbered zero to two.
 */
namespace com.puzzle.minigame.manager
{
    public enum SubViewOperationType
    {
        show,click,purchase
    }
}
