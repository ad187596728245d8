/*
 * Handles what the monkey runs into. Touching the character sends OnAttachPlayer to this object.
 * An attacks object moving faster than 0.1 units per second sends OnHurt and is destroyed. Slower
 * attacks and other types change nothing.
 */
using UnityEngine;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.Models;

namespace com.puzzle.minigame.CatActor
{
    public class MonkeyCollisionCtr : ACollisionCtr
    {
        public override void OnActorCollision(CollisionData data)
        {
            if (data.actorType == E_collisionType.character)
            {
                SendMessage("OnAttachPlayer");
            }
            else if (data.actorType == E_collisionType.attacks)
            {
                // The attacking object is expected to carry a Rigidbody2D, since its velocity is
                // read directly.
                Rigidbody2D rgdbdy = data.collision.gameObject.GetComponent<Rigidbody2D>();
                if (rgdbdy.velocity.magnitude > 0.1f)
                {
                    SendMessage("OnHurt");
                    Destroy(data.collision.gameObject);
                }
            }
            
        }
    }
}
