/*
 * Base for turning a raw collision into CollisionData; PlayerType reads the actor type held in
 * m_collisionData.
 */
using com.puzzle.minigame.Models;
namespace com.puzzle.minigame.CatActor
{
    public abstract class ACollisionHandler
    {
        public E_collisionType PlayerType { get{ return m_collisionData.actorType; } }
        public CollisionData m_collisionData;
        public abstract T GetCollisionData<T,C>(C collision)where T : CollisionData where C : class;
    }
}
