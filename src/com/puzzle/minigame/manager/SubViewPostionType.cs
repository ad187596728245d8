/*
 * Declares six enum values, from home at zero to push at five.
 */
namespace com.puzzle.minigame.manager
{
    public enum SubViewPostionType
	{
        home, dailychallenge, vipbutton,vipgift, viplevel, push
    }
}
