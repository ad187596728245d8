/*
 * Marks its object as an attack actor on each enable, so characters that hit it see that type; it
 * ignores its own collisions.
 */
using com.puzzle.minigame.Models;
using UnityEngine;


namespace com.puzzle.minigame.CatActor
{
    class AttackComponent : ACollisionCtr
    {
        private void OnEnable()
        {
            m_type = E_collisionType.attacks;
        }

        public override void OnActorCollision(CollisionData data)
        {
        }
    }
}
