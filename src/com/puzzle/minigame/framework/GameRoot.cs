using UnityEngine;

namespace com.puzzle.minigame.framework
{
    /// <summary>
    /// Marks the object that holds the framework's Singleton components; Singleton requires it on
    /// the same object.
    /// </summary>
    public class GameRoot : MonoBehaviour
    {
    }
}
