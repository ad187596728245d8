/*
 * Holds the monkey enemy's settings and the flags its MonkeyBehaviour state machine polls each
 * frame. Collision messages from the ACollisionCtr and wall triggers call OnAttachPlayer, OnHurt
 * and OnCollisionWall, which set those flags; the states then act on them and clear them.
 * OnAttachPlayer pins the player beside the monkey, and AttachPlayer, called later by the attack
 * state, frees the player and throws it with an impulse. Start records the patrol's start point
 * and starts the behaviour. Any OnGetTarget event stops all behaviour. OnDead removes the
 * rigidbody and collider.
 */
using com.puzzle.minigame.framework.models;
using UnityEngine;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.Models;
namespace com.puzzle.minigame.CatActor
{
    public class Enemy : MonoBehaviour
    {
        /// <summary>
        /// Chooses between patrol and idle when the behaviour starts; not serialized, so it is
        /// false unless code sets it before Start.
        /// </summary>
        [System.NonSerialized]
        public bool m_isPatrol;
        ACollisionCtr m_collision;
        public int m_life = 1;
        /// <summary>
        /// Throw angle in degrees above the facing direction, and the impulse strength used by
        /// AttachPlayer.
        /// </summary>
        public float m_attackAngle = 30;
        public float m_power = 50;
        /// <summary>
        /// Overwritten in Start with the monkey's local position; together with m_targetPosition it
        /// marks the two ends of the patrol.
        /// </summary>
        public Vector3 m_startPosition;
        public Vector3 m_targetPosition;
        /// <summary>
        /// Time for one patrol leg, used by UpdateSpeed, and also the wait in idle before
        /// patrolling again.
        /// </summary>
        public float m_duration;     
        public float m_interval;
        /// <summary>
        /// Set by a wall hit and cleared by the patrol when it turns around.
        /// </summary>
        public bool m_isCollisionOther;
        [System.NonSerialized]
        public bool m_isAttackPlayer;
        [System.NonSerialized]
        public bool m_isHurt;
        MonkeyBehaviour m_behaviour;
        Rigidbody2D m_playerRgdbdy;
        private void Awake()
        {
            m_isAttackPlayer = false;
            m_isHurt = false;
            m_isCollisionOther = false;
        }
        // Start is called before the first frame update
        void Start()
        {
            m_behaviour = GetComponent<MonkeyBehaviour>();
            m_startPosition = transform.localPosition;
            m_collision = GetComponent<ACollisionCtr>();
            // StartBehaviour reads m_isPatrol, so that flag must be set before Start runs.
            m_behaviour.StartBehaviour();
        }
        void OnEnable()
        {
            // Subscribed only while enabled; any target reached, whatever its type, stops the
            // monkey.
            NewEventManager.OnGetTarget += OnGameOver;
        }
        void OnDisable()
        {
            NewEventManager.OnGetTarget -= OnGameOver;
        }
        void OnGameOver(E_collisionType type, Vector3 position)
        {
            m_behaviour.StopAll();
        }
        /// <summary>
        /// 马猴进入碰撞状态
        /// </summary>
        public void OnAttachPlayer()
        {
            // The player's transform comes from the last collision stored in the collision
            // controller's data.
            Transform player = GetComponent<ACollisionCtr>().m_collisionData.collision.transform;
            Vector3 dir = Vector3.right;
            Vector3 playerpos = m_collision.m_collisionData.collision.transform.localPosition;
            Vector3 servanpos = transform.localPosition;
            // dir points to the side the player is on; the monkey turns to face the same side.
            if (playerpos.x < servanpos.x)
            {
                dir *= -1;
            }
            m_behaviour.Turn(playerpos.x < servanpos.x );
            // Example: with the player left of the monkey, dir is left and the player is put at 2
            // × DistanceBetweenTarget to the monkey's left.
            player.localPosition = transform.localPosition + GameConsts.DistanceBetweenTarget * 2  * dir;
            if (player == null)
            {
                return;
            }
            m_isAttackPlayer = true;
            m_playerRgdbdy = player.GetComponent<Rigidbody2D>();
            // Freezing the body and making it static holds the player still until AttachPlayer
            // frees it.
            m_playerRgdbdy.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY |RigidbodyConstraints2D.FreezeRotation;
            m_playerRgdbdy.bodyType = RigidbodyType2D.Static;
        }
        /// <summary>
        /// Called by the attack state once its animation passes one second; it frees the player and
        /// throws it.
        /// </summary>
        public void AttachPlayer()
        {
            m_playerRgdbdy.constraints = RigidbodyConstraints2D.None;
            m_playerRgdbdy.bodyType = RigidbodyType2D.Dynamic;
            float attackAngle = m_attackAngle;
            if (m_behaviour.GetFacing().x < 0)
            {
                // Example: with angle 30 and the monkey facing left, the angle becomes 150, so
                // power 50 gives an impulse of about (-43.3, 25).
                attackAngle =  180 - attackAngle;
            }
            Vector3 dir = Quaternion.Euler(0, 0, attackAngle) * Vector3.right;
            Vector3 force = dir * m_power;
            m_playerRgdbdy.AddForce(new Vector2(force.x, force.y), ForceMode2D.Impulse);
        }
        /// <summary>
        /// 受伤
        /// </summary>
        public void OnHurt()
        {
            m_isHurt = true;
            // The hurt state reads m_isHurt, and the death check reads m_life at or below zero.
            m_life--;
        }
        /// <summary>
        /// 撞墙
        /// </summary>
        public void OnCollisionWall()
        {
            m_isCollisionOther = true;
        }
        public void OnDead()
        {
            // Removing both components takes the dead monkey out of physics, so nothing else
            // collides with it.
            Destroy(GetComponent<Rigidbody2D>());
            Destroy(GetComponent<Collider2D>());
        }
        private void OnCollisionEnter2D(Collision2D collision)
        {
            // The controller turns the collision into messages such as OnAttachPlayer and OnHurt
            // back on this object.
            m_collision.HandleCollision<Collision2D>(collision);
        }
    }
}
