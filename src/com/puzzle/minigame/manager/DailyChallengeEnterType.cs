/*
 * Declares three enum values, click, selectLevel and close, numbered zero to two.
 */
namespace com.puzzle.minigame.manager
{
    public enum DailyChallengeEnterType
	{
        click, selectLevel, close
    }
}
