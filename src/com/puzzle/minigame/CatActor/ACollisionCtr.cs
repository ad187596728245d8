/*
 * Turns a raw collision into a CollisionData record and hands it to the subclass's
 * OnActorCollision. Each actor declares what it is through m_type; when it is hit, the other
 * object's own ACollisionCtr supplies that object's type. An object without a controller counts as
 * defaultActor.
 */
using com.puzzle.minigame.Models;
using UnityEngine;

namespace com.puzzle.minigame.CatActor
{
    public abstract class ACollisionCtr : MonoBehaviour
    {
        public CollisionData m_collisionData;

        public E_collisionType m_type = E_collisionType.defaultActor;

        public abstract void OnActorCollision(CollisionData data);

        public void Init(E_collisionType type)
        {
            m_type = type;
        }

        /// <summary>
        /// 整理碰撞信息 交给子类处理
        /// </summary>
        public void HandleCollision<T>(T collision) where T : class
        {
            CollisionData data = new CollisionData();
            // Only a Collision2D is unpacked; any other T reaches the subclass as a CollisionData
            // with default fields.
            if (typeof(T) == typeof(Collision2D))
            {
                Collision2D collision2D = collision as Collision2D;
                data.collision = collision2D;
                data.actorType = E_collisionType.defaultActor;
                ACollisionCtr other = collision2D.gameObject.GetComponent<ACollisionCtr>();
                if (other != null)
                {
                    data.actorType = other.m_type;
                }
            }

            // Stored before dispatch, so the latest collision stays readable after
            // OnActorCollision returns.
            m_collisionData = data;
            OnActorCollision(data);
        }
    }
}
