/*
 * Passes each 2D collider that enters this trigger, with this object as sender, to an
 * ITriggerHandler. Awake falls back to TriggerWallHandler when no handler has been assigned.
 */
using UnityEngine;
using com.puzzle.minigame.Models;
namespace com.puzzle.minigame.CatActor
{
    public class WallTrigger : MonoBehaviour
    {
        public ITriggerHandler m_handler;
        private void Awake()
        {
            if (m_handler == null)
            {
                m_handler = new TriggerWallHandler();
            }
        }
        /// <summary>
        /// 拿到碰撞物体
        /// 拿到碰撞物体类型
        /// </summary>
        /// <param name="collision"></param>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            m_handler.OnTrigger(collision, gameObject);
        }
    }
}
