/*
 * Gives an object a Collision2DHandler on Awake, so that Collision2DHandler can read its actor
 * type through m_collisionHandler. Each 2D collision is turned into CollisionData and passed to
 * OnCollisionOther, which does nothing here.
 */
using UnityEngine;
namespace com.puzzle.minigame.CatActor
{
    public class MonoActor : MonoBehaviour
    {
        public ACollisionHandler m_collisionHandler;
        private void Awake()
        {
            m_collisionHandler = new Collision2DHandler();
        }
        private void OnCollisionEnter2D(Collision2D collision)
        {
            CollisionData data = m_collisionHandler.GetCollisionData<CollisionData, Collision2D>(collision);
            OnCollisionOther(data);
        }
        protected void OnCollisionOther(CollisionData data)
        {
        }
    }
}
