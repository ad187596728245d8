/*
 * Chapter configuration enums covering player limits, challenge tiers, chapter modes and target
 * types, each with explicit integer values starting at zero.
 */
namespace ChapterConfig
{
    public enum PlayerLimit
    {
        NULL = 0,
        LimitLine = 1,
        OnlyStraight = 2,
        SomeOhterLimitTODO = 3,
    }

    public enum ChallengeType
    {
        Simple = 0,
        Challenge1 = 1,
        Challenge2 = 2
    }

    public enum ChapterMode
    {
        Simple = 0,
        NoGravity = 1,
        Straight = 2,
    }

    public enum ChapterTargetType
    {
        Food = 0,
        Character = 1,
        KeyAndDoor = 2
    }
}
