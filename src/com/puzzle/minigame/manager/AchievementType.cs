/*
 * Declares two enum values, OnClearPageLastLevel as zero and UnlockNewPage as one.
 */
namespace com.puzzle.minigame.manager
{
    public enum AchievementType
    {
		OnClearPageLastLevel,
		UnlockNewPage,
	}
}
