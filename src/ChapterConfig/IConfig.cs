namespace ChapterConfig
{
    /// <summary>
    /// Base of one row of a level table; every table joins its rows by chapterID.
    /// </summary>
    public abstract class IConfig
    {
        public int chapterID;
    }
}
