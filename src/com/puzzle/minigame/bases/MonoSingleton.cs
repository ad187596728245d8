using UnityEngine;

namespace com.puzzle.minigame.bases
{
    /// <summary>
    /// Base of the scene managers. instance finds the component in the scene, or creates a
    /// GameObject named after T that holds it; Init runs once per object when it is first reached
    /// and DisInit when it is destroyed.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;
        private bool _isInit;

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    T found = FindObjectOfType<T>();
                    if (found == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        found = go.AddComponent<T>();
                    }
                    _instance = found;
                    // AddComponent runs Awake first, and an Awake that reaches instance has
                    // already run Init, so the flag keeps it to once.
                    if (!found._isInit)
                    {
                        found._isInit = true;
                        found.Init();
                    }
                }
                return _instance;
            }
        }

        protected abstract void Init();

        protected abstract void DisInit();

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
            if (_isInit)
            {
                _isInit = false;
                DisInit();
            }
        }
    }
}
