using System.Collections.Generic;
using com.puzzle.minigame.bases;
using UnityEngine;

namespace com.puzzle.minigame.game
{
    /// <summary>
    /// The game scene container: every object spawned for the running level (goods, effects, the
    /// boundary, hint lines, the hint finger) is handed to it with AddGoods, and a restart or an exit
    /// removes them all at once with DestroySceneAllThings.
    /// </summary>
    public class CutGameGit : MonoSingleton<CutGameGit>
    {
        private List<GameObject> _goods = new List<GameObject>();

        /// <summary>
        /// Puts the object under this container, keeping its world position, and remembers it. Pieces
        /// cut from a good are made beside it, so they end up under the container too.
        /// </summary>
        public void AddGoods(GameObject goods)
        {
            if (null == goods)
            {
                return;
            }
            goods.transform.SetParent(transform, true);
            if (!_goods.Contains(goods))
            {
                _goods.Add(goods);
            }
        }

        /// <summary>
        /// Destroys every remembered object, including those moved elsewhere since, and everything
        /// left under the container. As with Destroy, they go at the end of the frame, so objects
        /// added after this call in the same frame stay.
        /// </summary>
        public void DestroySceneAllThings()
        {
            foreach (var goods in _goods)
            {
                if (null != goods)
                {
                    Destroy(goods);
                }
            }
            _goods.Clear();

            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        protected override void Init()
        {
        }

        protected override void DisInit()
        {
            _goods.Clear();
        }
    }
}
