namespace ChapterConfig
{
    /// <summary>
    /// One row of BasicChapterConfig.csv: the rules of a level. playerLimitParameter holds one
    /// value for each entry of playerLimit, at the same position.
    /// </summary>
    public class BasicConfig : IConfig
    {
        public ChallengeType challengeType;
        public ChapterTargetType targetType;
        public ChapterMode chapterMode;
        public PlayerLimit[] playerLimit = new PlayerLimit[0];
        public int[] playerLimitParameter = new int[0];
        public float screenHeightScale;
        public float screenWidthScale;
        public bool hasBoundary;
        public bool hasEntering;
        /// <summary>
        /// Ink, in units of 7 drawing length.
        /// </summary>
        public float lineLimit;
        public bool freezeStart;
        public bool IsAutoHint;
    }
}
