/*
 * Declares three enum values, Enter, Victory and Reset, numbered zero to two.
 */
namespace com.puzzle.minigame.manager
{
    public enum GameEvent
    {
        Enter, Victory, Reset
    }
}
