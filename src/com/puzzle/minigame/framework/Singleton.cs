/*
 * Generic MonoBehaviour base for singletons that also require a GameRoot on the same object.
 * SetInstance stores only the first value it is given, and GetInstance returns null until then.
 */
using UnityEngine;

namespace com.puzzle.minigame.framework
{
    //mono的单例 的基类
    [RequireComponent(typeof(GameRoot))]
    public class Singleton<T>: MonoBehaviour where T : Singleton<T>
    {
        private static T _instance;

        public static T GetInstance()
        {
            return _instance;
        }

        public void SetInstance(T t)
        {
            if(_instance == null)
            {
                _instance = t;
            }
        }

        public virtual void Init()
        {

        }

        public virtual void Release()
        {

        }
    }
}
