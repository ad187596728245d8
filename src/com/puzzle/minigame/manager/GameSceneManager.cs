/*
 * A singleton with empty Init and DisInit hooks and no state or behaviour of its own.
 */
using com.puzzle.minigame.bases;
using UnityEngine;

namespace com.puzzle.minigame.manager
{
    public class GameSceneManager : MonoSingleton<GameSceneManager>
    {
        protected override void DisInit()
        {
        }

        protected override void Init()
        {
        }
    }
}
