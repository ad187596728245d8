namespace com.puzzle.minigame.bases
{
    /// <summary>
    /// Plain C# singleton: the object is created with new T() on the first read of Instance.
    /// </summary>
    public class CSharpSingletion<T> where T : class, new()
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
