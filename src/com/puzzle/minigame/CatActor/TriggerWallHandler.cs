 /*
  * Reports wall hits by sending OnCollisionWall upward from the trigger's object when the entering
  * collider counts as a wall.
  */
 using UnityEngine;
namespace com.puzzle.minigame.CatActor
{
    public class TriggerWallHandler : ITriggerHandler
    {
        public void OnTrigger(Collider2D collision, GameObject sender)
        {
            ACollisionCtr ctr = collision.GetComponent<ACollisionCtr>();
            // Example: an object with no ACollisionCtr always counts, without its velocity being
            // read; a controlled non-character counts only when moving slower than 0.1; the
            // character never counts.
            if (ctr == null || (collision.gameObject.GetComponent<Rigidbody2D>().velocity.magnitude < 0.1f && ctr.m_type != Models.E_collisionType.character))
            {
                sender.SendMessageUpwards("OnCollisionWall");
            }
        }
    }
}
