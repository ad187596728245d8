/*
 * Declares a delegate type that takes no arguments and returns nothing.
 */
namespace com.puzzle.minigame.framework
{
	public delegate void StateEvent();
}
