/*
 * Declares a contract of two parameterless, void methods, RegistEvent and UnregistEvent.
 */
namespace com.puzzle.minigame.framework
{
    public interface IPurchaseResultHandler
    {
        void RegistEvent();
        void UnregistEvent();
    }
}
