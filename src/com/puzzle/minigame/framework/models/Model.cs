namespace com.puzzle.minigame.framework.models
{
    /// <summary>
    /// Base of the data models: one shared object per type, created with new T() on the first read
    /// of Instance.
    /// </summary>
    public class Model<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
