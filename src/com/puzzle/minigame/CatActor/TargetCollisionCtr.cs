/*
 * Handles the win when the character touches a target: it plays the win sound, shows the WIN_love
 * effect just above the target, then straightens and shifts the target. It then raises OnGetTarget
 * and takes the target out of physics. Other actor types change nothing.
 */
using UnityEngine;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.game;
namespace com.puzzle.minigame.CatActor
{
    class TargetCollisionCtr : ACollisionCtr
    {
        public override void OnActorCollision(CollisionData data)
        {
            if (data.actorType == E_collisionType.character)
            {
                OnCollisionPlayer();
            }
        }
        public virtual void OnCollisionPlayer()
        {
            AudioManager.instance.PlayEffectMusic("Sfx_Win", true);
            // The position is read before the target moves, so the effect appears at the old spot,
            // 0.5 units higher.
            Vector3 position = transform.position;
            GameObject g = PoolManager.instance.LoadEffects<GameObject>("WIN_love");
            Vector3 offset = Vector2.up* .5f ;
            if (null != g)
            {
                // The loaded effect is copied, and the copy is handed to CutGameGit.AddGoods.
                g = Object.Instantiate(g);
                CutGameGit.instance.AddGoods(g);
                g.transform.position = position + offset;
                ParticleSystem p = g.GetComponent<ParticleSystem>();
                if (null != p)
                {
                    p.Play();
                }
            }
            gameObject.transform.rotation = Quaternion.identity;
            gameObject.transform.position = position + new Vector3(GameConsts.DistanceBetweenTarget, 0, 0);
            // Enemy listens for this event and stops all its behaviour.
            NewEventManager.OnGetTarget(m_type, gameObject.transform.position);
            Rigidbody2D rgdbdy = GetComponent<Rigidbody2D>();
            rgdbdy.bodyType = RigidbodyType2D.Static;
            // With the body static and the collider removed, the same target cannot trigger the
            // win again.
            Destroy(GetComponent<Collider2D>());
        }
    }
}
