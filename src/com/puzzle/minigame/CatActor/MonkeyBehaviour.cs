/*
 * Drives the monkey enemy with a state machine whose five states are idle, patrol, attack, hurt
 * and dead. Idle and patrol poll the flags on Enemy each update and switch state, with attack
 * first, then hurt, then death. Attack and hurt finish through Spine Complete callbacks that call
 * SwitchBack. Patrol moves the Rigidbody2D between Enemy's start and target positions during
 * walking windows of its animation. When the animation completes a loop, patrol hands over to
 * idle, which waits m_duration before patrolling again. StopAll switches to a blank State and
 * clears the animation tracks.
 */
using com.puzzle.minigame.framework;
using UnityEngine;
using Spine;
using Spine.Unity;
namespace com.puzzle.minigame.CatActor
{
    public class MonkeyBehaviour : FSM
    {
        //状态 空闲 休闲 攻击 死亡
        State m_idleState, m_patrolState, m_attackState, m_hurtState, m_deadState;
        Enemy m_ctr;
        SkeletonAnimation m_animation;
        Rigidbody2D m_rgdbdy;
        /// <summary>
        /// True while heading for the target position, false while heading back to the start
        /// position.
        /// </summary>
        bool m_isMovingTaget = true;
        /// <summary>
        /// Set when the patrol animation completes a loop; it makes patrol hand over to idle and
        /// lets idle start its countdown.
        /// </summary>
        bool m_isPlayThrough;
        float m_countDownBuffer;
        /// <summary>
        /// Replaced by UpdateSpeed when patrol begins.
        /// </summary>
        Vector3 m_movingSpeed = new Vector3(0.1f, 0.1f);
        /// <summary>
        /// Patrol animation times in seconds: the monkey walks before about 2.83 s and between 5
        /// and 8 s, and stands still at other times.
        /// </summary>
        float m_lookingAroundBegin = 85.0f / 30;
        float m_lookingAroundEnd = 5.0f;
        float m_patrolIdleBegin = 8.0f;
        private void Awake()
        {
            m_ctr = GetComponent<Enemy>();
            if (m_ctr == null)
            {
                m_ctr = gameObject.AddComponent<Enemy>();
            }
            m_animation = GetComponent<SkeletonAnimation>();
            m_rgdbdy = GetComponent<Rigidbody2D>();
            m_idleState = new State("Idle", OnBeginIdle, OnUpdateIdle, OnEndIdle);
            m_patrolState = new State("Patrol", OnBeginPatrol, OnUpdatePatrol, OnEndPatrol);
            m_attackState = new State("Attack", OnBeginAttack, OnUpdateAttack, OnEndAttack);
            m_hurtState = new State("Hurt", OnHurtBegin, OnHurtUpdate, OnHurtEnd);
            m_deadState = new State("Die", OnBeginDie, OnUpdateDie, OnEndDie);
        }
        /// <summary>
        /// 开始建行为刷
        /// </summary>
        public void StartBehaviour()
        {
            if (m_ctr.m_isPatrol)
            {
                SwichState(m_patrolState);
            }
            else
            {
                SwichState(m_idleState);
            }
        }
        public Vector3 GetFacing()
        {
            Vector3 dir = transform.right;
            // Facing follows the skeleton's ScaleX, which Turn and the patrol set, not the
            // transform's scale.
            if (m_animation.skeleton.ScaleX <0)
            {
                dir *= -1;
            }
            return dir;
        }
        public void Turn(bool isLeft)
        {
            m_animation.skeleton.ScaleX = isLeft ? -1 : 1;
        }
        public void StopAll()
        {
            SwichState(new State());
            m_animation.state.ClearTracks();
        }
        private void OnBeginIdle()
        {
            m_animation.state.SetAnimation(0, "daiji", true);
        }
        private void OnUpdateIdle()
        {
            // The countdown only runs after a patrol loop has finished, so an idle entered from
            // StartBehaviour waits with no time limit.
            if (m_isPlayThrough)
            {
                m_countDownBuffer += Time.deltaTime;
                if (m_countDownBuffer > m_ctr.m_duration)
                {
                    SwichState(m_patrolState);
                }
            }
            // Attack wins over hurt and hurt over death when several flags are set in the same
            // frame.
            if (m_ctr.m_isAttackPlayer)
            {
                SwichState(m_attackState);
            }
            else if (m_ctr.m_isHurt)
            {
                SwichState(m_hurtState);
            }
            else if (m_ctr.m_life <= 0)
            {
                SwichState(m_deadState);
            }
        }
        private void OnEndIdle()
        {

        }
        private void OnBeginPatrol()
        {
            m_isPlayThrough = false;
            m_animation.state.SetAnimation(0, "xunluo", true);
            // Each completed loop of "xunluo" calls OnPlayArround; OnEndPatrol removes this
            // handler.
            m_animation.state.Complete += OnPlayArround;
            UpdateSpeed();
        }
        private void OnPlayArround(TrackEntry t)
        {
            m_isPlayThrough =true;
            m_countDownBuffer = 0;
        }
        /// <summary>
        /// Example: start (0,0), target (4,0) and duration 2 give a speed of (2,0) per second.
        /// </summary>
        private void UpdateSpeed()
        {
            Vector3 dis = (m_ctr.m_targetPosition - m_ctr.m_startPosition);
            float duration = m_ctr.m_duration;
            m_movingSpeed = dis / duration;
        }
        private void OnUpdatePatrol()
        {
            if (m_ctr.m_isAttackPlayer)
            {
                SwichState(m_attackState);
            }
            else if (m_ctr.m_isHurt)
            {
                SwichState(m_hurtState);
            }
            else if (m_ctr.m_life <= 0)
            {
                SwichState(m_deadState);
            }
            // This check runs even after a switch above in the same frame.
            if (m_isPlayThrough)
            {
                SwichState(m_idleState);
            }
            // A switch above has left the patrol, whose end stopped the walk; nothing moves it again.
            if (!IsCurrentState(m_patrolState))
            {
                return;
            }
            var now = m_animation.state.GetCurrent(0).AnimationTime;
            // Example: at animation time 6 the monkey walks, and at time 4 it stands still.
            if (now < m_lookingAroundBegin || now > m_lookingAroundEnd && now < m_patrolIdleBegin)
            {
                Vector3 moveToTargetVec = m_movingSpeed * (m_isMovingTaget ? 1 : -1);
                m_rgdbdy.velocity = moveToTargetVec;
                float distanceOfTarget = Mathf.Abs(m_ctr.m_targetPosition.x - transform.localPosition.x);
                float distanceOfStart = Mathf.Abs(m_ctr.m_startPosition.x - transform.localPosition.x);
                // Only x distance is checked; the monkey turns within 0.1 of the end it is heading
                // for, or after hitting a wall, and the wall flag is cleared at that point.
                if ((m_isMovingTaget && distanceOfTarget < 0.1f) || ((!m_isMovingTaget) && distanceOfStart < 0.1f)
                || m_ctr.m_isCollisionOther)
                {
                    m_ctr.m_isCollisionOther = false;
                    m_isMovingTaget = !m_isMovingTaget;
                }
                // The skeleton faces the direction of the velocity just set.
                m_animation.skeleton.ScaleX = (moveToTargetVec.x > 0 ? 1 : -1);
            }
            else
            {
                m_rgdbdy.velocity = Vector2.zero;
            }

        }
        private void OnEndPatrol()
        {
            m_animation.state.Complete -= (OnPlayArround);
            m_rgdbdy.velocity = Vector2.zero;
        }
        private void OnBeginAttack()
        {
            // "daomao" plays once; its Complete event ends the attack.
            m_animation.state.SetAnimation(0, "daomao",false);
            m_animation.state.Complete += (EndAttachAnimation);
        }
        private void EndAttachAnimation(TrackEntry trackEntry)
        {
            SwitchBack();
            m_animation.state.Complete -= (EndAttachAnimation);
        }
        private void OnUpdateAttack()
        {
            float now = m_animation.state.GetCurrent(0).AnimationTime;
            // The flag is cleared after the throw, so the player is launched only once and idle or
            // patrol do not enter attack again.
            if (now > 1f && m_ctr.m_isAttackPlayer)
            {
                m_ctr.AttachPlayer();
                m_ctr.m_isAttackPlayer = false;
            }

        }
        private void OnEndAttack()
        {
           
        }

        private void OnHurtBegin()
        {
            // Clearing the flag on entry keeps the state returned to from entering hurt again at
            // once.
            m_ctr.m_isHurt = false;
            m_animation.state.SetAnimation(0, "beida", false);
            m_animation.state.Complete += (EndHurtAnimation);
        }
        private void EndHurtAnimation(TrackEntry trackEntry)
        {
            // When the monkey is not alive, nothing switches back here; OnHurtUpdate moves it to
            // the dead state.
            if (m_ctr.m_life > 0)
            {
                SwitchBack();
            }
            m_animation.state.Complete -= (EndHurtAnimation);
        }
        private void OnHurtUpdate()
        {
            if (m_ctr.m_life <= 0)
            {
                SwichState(m_deadState);
            }
        }

        private void OnHurtEnd()
        {

        }
        private void OnBeginDie()
        {
            m_animation.state.SetAnimation(0, "siwang", false);
            m_animation.state.Complete += (EndDeadAnimation);
            // Enemy answers OnDead by removing its rigidbody and collider.
            SendMessage("OnDead");
            m_animation.state.Complete -= (EndDeadAnimation);
        }
        private void EndDeadAnimation(TrackEntry trackEntry)
        {

        }
        private void OnUpdateDie()
        {

        }
        private void OnEndDie()
        {

        }
    }
}
