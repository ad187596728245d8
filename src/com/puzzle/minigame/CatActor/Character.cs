/*
 * Drives a Spine-animated cat actor: its skins, its animations, its door walks and its reaction to
 * spinning. Start makes sure a collision controller tagged as character exists, removes glasses
 * and hat, then dresses the cat from the buffered or equipped skins. PlayAnimation resets the
 * skeleton, starts the clip, tweens the cat for door animations and subscribes
 * PlayerAnimationComplete. That handler runs a one-shot callback and falls back to idle. m_isStart
 * gates collisions and the dizziness check, and m_isGameOver switches dizziness off for good once
 * the cat walks back in.
 */
using System;
using System.Linq.Expressions;
using DG.Tweening;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;
using Spine;
using Spine.Unity;
using UnityEngine;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.model;

namespace com.puzzle.minigame.CatActor
{
    public class Character : MonoBehaviour
    {
        private ACollisionCtr m_collisionCtr;
        private SkeletonAnimation m_animator;

        private bool m_isEquipShotTime;

        public Action m_animationCallback;
        
        public Vector3 m_outDoorPosition;
        public Vector3 m_inDoorPosition;

        /// <summary>
        /// Set while the door-out clip plays, so that Update can end it early at a fixed time.
        /// </summary>
        private bool m_isPlayBegining;

        /// <summary>
        /// False from the start of the door-out clip until a completion; while false, collisions
        /// and the dizziness check are skipped.
        /// </summary>
        private bool m_isStart = true;

        /// <summary>
        /// Set by the walk-in clip and never cleared, so dizziness can no longer start afterwards.
        /// </summary>
        private bool m_isGameOver = false;

        // Use this for initialization
        private void Start()
        {
            m_collisionCtr = this.gameObject.GetComponent<ACollisionCtr>();

            // An existing controller of any subclass is kept; otherwise a CharacterCollisionCtr is
            // added.
            if (m_collisionCtr == null)
            {
                m_collisionCtr = this.gameObject.AddComponent<CharacterCollisionCtr>();
            }

            // Called after the lookup, so the controller is tagged as character even if it had
            // another type.
            m_collisionCtr.Init(E_collisionType.character);

            m_animator = GetComponent<SkeletonAnimation>();
            
            // Clears both dress slots first, so skins from an earlier state don't remain under the
            // new ones.
            GetOffAll();

            // The buffer is used once: the flag is reset and the buffer emptied after dressing.
            // Otherwise the currently equipped skins are applied, skipping null entries.
            if(Model<MyUserData>.Instance.EquitInShotTime)
            {
                Model<MyUserData>.Instance.EquitInShotTime = false;
                foreach(int skinId in Model<MyUserData>.Instance.EquippingBuffer)
                {
                    DressIn(skinId);
                }
                Model<MyUserData>.Instance.EquippingBuffer.Clear();
            }
            else
            {
                foreach(GameItem.SkinData skinData in Model<MyUserData>.Instance.EquippingSkins.Values)
                {
                    if(skinData != null)
                    {
                        DressIn(skinData.ID);
                    }
                }
            }
        }

        private void Update()
        {
            // The name check stops dizziness from restarting every frame while it already plays.
            // Rigidbody2D angularVelocity is in degrees per second, so any spin faster than 1°/s
            // triggers it.
            if (!m_isGameOver && m_isStart && m_animator != null && m_animator.AnimationName != GetAnimationNameByType(E_animationType.dizziness))
            {
                var rigidBody = GetComponent<Rigidbody2D>();
                if (rigidBody != null && Mathf.Abs(rigidBody.angularVelocity) > 1f)
                {
                    PlayAnimation(E_animationType.dizziness, 0, false);
                }
            }
            if (m_isPlayBegining)
            {
                // Once track 0 passes the configured time, completion is run by hand, which cuts
                // the rest of the door-out clip. The flag is cleared afterwards so this fires
                // once.
                var time = m_animator.state.GetCurrent(0).AnimationTime;
                if (time > GameConsts.CharacterBeginAnimationPlayingTime)
                {
                    PlayerAnimationComplete(m_animator.state.GetCurrent(0));
                    m_isPlayBegining = false;
                }
            }
        }
        
        private void OnCollisionEnter2D(Collision2D collision)
        {
            // Collisions arriving during the door-out clip are dropped.
            if (m_isStart)
            {
                m_collisionCtr.HandleCollision(collision);
            }
        }

        public void PlayAnimation(E_animationType aType, int track = 0, bool loop = false)
        {
            string animationName = GetAnimationNameByType(aType);
            // The pose is reset and all tracks cleared, so the new clip starts clean instead of
            // mixing with the previous one.
            m_animator.skeleton.SetBonesToSetupPose();
            m_animator.state.ClearTracks();
            TrackEntry _track = m_animator.state.SetAnimation(track, animationName, loop);
            if (aType == E_animationType.getOut)
            {
                // The walk takes a third of the clip's length; for example, a 1.5 s clip moves the
                // cat for 0.5 s.
                MovePlayerToPosition(m_outDoorPosition, _track.AnimationEnd / 3f);
                m_isPlayBegining = true;
                m_isStart = false;
            }
            else if (aType == E_animationType.getIn)
            {
                // The walk-in tween starts 2 s later through a delayed call keyed by this object's
                // instance ID.
                m_isGameOver = true;

                Utils.DelayCallByUpdate(gameObject.GetInstanceID(), 2f, () =>
                {
                    MovePlayerToPosition(m_inDoorPosition, _track.AnimationEnd / 3f);
                });
            }

            // The handler removes itself on completion; each PlayAnimation call subscribes again,
            // once: a call while it is still subscribed (dizziness, a collision) does not add it twice.
            m_animator.state.Complete -= PlayerAnimationComplete;
            m_animator.state.Complete += PlayerAnimationComplete;
        }

        /// <summary>
        /// Resets the track speed, re-enables collisions and runs the pending callback once before
        /// dropping it. It then unsubscribes and plays idle, which subscribes again; because idle
        /// does not loop, its own completion comes back here and restarts it.
        /// </summary>
        public void PlayerAnimationComplete(TrackEntry trackEntry)
        {
            trackEntry.TimeScale = 1.0f;
            m_isStart = true;
            if (m_animationCallback != null)
            {
                m_animationCallback();
            }

            m_animationCallback = null;
            
            m_animator.state.Complete -= PlayerAnimationComplete;
            PlayAnimation(E_animationType.idle);
        }

        /// <summary>
        /// Reached through SendMessage with an object array read in the order type, track, loop.
        /// Missing trailing entries default to idle, track 0 and no loop; for example, {success, 0,
        /// true} plays success looping on track 0.
        /// </summary>
        public void PlayAnimationByCollision(object[] list)
        {
            E_animationType type = E_animationType.idle;
            int track = 0;
            bool loop = false;

            if (list.Length == 3) loop = (bool)list[2];
            if (list.Length > 1) track = (int)list[1];
            if (list.Length > 0) type = (E_animationType)list[0];

            PlayAnimation(type, track, loop);
        }
        
        /// <summary>
        /// Maps each animation type to its Spine clip name; any unlisted type gets the idle clip.
        /// </summary>
        private string GetAnimationNameByType(E_animationType type)
        {
            string aName = "daiji";
            switch (type)
            {
                case E_animationType.getOut:
                    aName = "chumen";
                    break;
                case E_animationType.idle:
                    aName = "daiji";
                    break;
                case E_animationType.success:
                    aName = "jiesuan";
                    break;
                case E_animationType.getIn:
                    aName = "jinmen";
                    break;
                case E_animationType.dizziness:
                    aName = "xuanyun";
                    break;
                default: 
                    aName = "daiji";
                    break;
            }

            return aName;
        }

        /// <summary>
        /// The dress list arrives through a callback; the entry whose id matches is worn, and an
        /// unknown id does nothing.
        /// </summary>
        public void DressIn(int _skinId)
        {
            Model<GameItem.DressData>.Instance.GetData((_data) =>
            {
                int index = _data.FindIndex((item) => { return item.id == _skinId;});
                if (index != -1)
                {
                    DressTool.DressIn(m_animator, _data[index]);
                }
            });
        }

        /// <summary>
        /// Removes whatever occupies the slot of that skin's dress type, not only that exact skin.
        /// </summary>
        public void GetOff(int _skinId)
        {
            Model<GameItem.DressData>.Instance.GetData((_data) =>
            {
                int index = _data.FindIndex((item) => { return item.id == _skinId;});
                if (index != -1)
                {
                    DressTool.GetOff(m_animator, _data[index].type);
                }
            });
        }
        
        public void GetOffAll()
        {
            DressTool.GetOff(m_animator, GameItem.E_dressType.glass);
            DressTool.GetOff(m_animator, GameItem.E_dressType.hat);
        }

        /// <summary>
        /// 设置图层
        /// </summary>
        /// <param name="sortingLayer"></param>
        /// <param name="orderInLayer"></param>
        public void SetLayers(LayerGroup sortingLayer, int orderInLayer)
        {
            // Spine draws through the MeshRenderer, so the sorting layer is applied there.
            Model < LayerManager>.Instance.SetLayer(GetComponent<MeshRenderer>(), sortingLayer, orderInLayer);
        }
        
        private void MovePlayerToPosition(Vector3 targetPosition, float totalTime)
        {
            // Tweens the local position, easing in and out along a sine curve.
            transform.DOLocalMove(targetPosition, totalTime).SetEase(Ease.InOutSine);
        }

        void OnDestroy()
        {
        }
    }
}
