/*
 * Reacts to the character's collisions. A fish or female partner makes the cat play its looping
 * success clip, line up beside the partner and freeze in place. A plain defaultActor spawns a
 * short fog effect at the contact point, once for each distinct object hit in a row.
 */
using UnityEngine;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.Models;

namespace com.puzzle.minigame.CatActor
{
    public class CharacterCollisionCtr : ACollisionCtr
    {
        /// <summary>
        /// Instance ID of the last object that spawned fog; hitting it again spawns nothing until a
        /// different object is hit.
        /// </summary>
        private int m_lastCollisionObj = 0;
        
        public override void OnActorCollision(CollisionData collisionData)
        {
            if (collisionData.actorType == E_collisionType.fish || collisionData.actorType == E_collisionType.female)
            {
                // Handled by the Character on the same object: success on track 0, looping.
                gameObject.SendMessage("PlayAnimationByCollision", new object[]{ E_animationType.success, 0, true});

                gameObject.transform.rotation = Quaternion.identity;
                float distance = GameConsts.DistanceBetweenTarget;
                if (collisionData.actorType == E_collisionType.female)
                {
                    distance = GameConsts.DistanceBetweenfemale;
                }
                // The cat is placed distance to the left of the partner, and the partner moves
                // distance to the right, leaving them 2×distance apart. For example, a partner at
                // x=5 with distance 1 ends at x=6 and the cat at x=4.
                gameObject.transform.position = collisionData.collision.gameObject.transform.position - new Vector3(distance, 0, 0);
                collisionData.collision.gameObject.transform.position +=
                    new Vector3(distance, 0, 0);
                
                Rigidbody2D rigidBody = gameObject.GetComponent<Rigidbody2D>();
                if (rigidBody != null)
                {
                    // A static body with its controller removed reacts to no further collisions;
                    // gravity is zeroed as well.
                    rigidBody.bodyType = RigidbodyType2D.Static;
                    Destroy(GetComponent<ACollisionCtr>());
                    rigidBody.gravityScale = 0;
                }
            }
            else if (collisionData.actorType == E_collisionType.defaultActor && collisionData.collision.gameObject.GetInstanceID() != m_lastCollisionObj)
            {
                GameObject effectPrefab = MonoSingleton<PoolManager>.instance.LoadEffects<GameObject>("Effects_fog");
                GameObject effect = GameObject.Instantiate(effectPrefab);
                // The fog appears at the first contact point and is destroyed after one second.
                effect.transform.position = collisionData.collision.contacts[0].point;
                GameObject.Destroy(effect, 1);
                m_lastCollisionObj = collisionData.collision.gameObject.GetInstanceID();
            }
        }
    }
}
