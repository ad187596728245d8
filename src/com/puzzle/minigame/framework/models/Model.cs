namespace com.puzzle.minigame.framework.models
{
    /// <summary>
    /// Base of the data models: one shared object per type, created with new T() on the first read
    /// of Instance, as CSharpSingletion does.
    /// </summary>
    public class Model<T> : com.puzzle.minigame.bases.CSharpSingletion<T> where T : class, new()
    {
    }
}
