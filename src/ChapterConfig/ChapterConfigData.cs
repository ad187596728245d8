namespace ChapterConfig
{
    /// <summary>
    /// Everything about one level, joined from the three tables by chapterID.
    /// </summary>
    public class ChapterConfigData
    {
        public BasicConfig basicConfig;
        public GameItemConfig itemConfig;
        public GameHintConfig hintConfig;
    }
}
