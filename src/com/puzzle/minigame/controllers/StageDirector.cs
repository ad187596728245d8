/*
 * Runs the static opening and ending sequences around a cutting-game level. StartOpening freezes
 * the items and takes the player out of physics. It shrinks the player to zero scale, saves its
 * real scale in m_playerScale, and plays the comic. When the comic ends, it plays the mask, then
 * either brings the player out through a door or restores the player directly. StartEnding either
 * walks the player into a door and then masks, or just masks. CreateDoor serves both sequences and
 * reads m_playerScale, so StartOpening must run before any door is made.
 */
using com.puzzle.minigame.CatActor;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using System;
using UnityEngine;
using Spine;

namespace com.puzzle.minigame.controllers
{
    public class StageDirector
    {
        /// <summary>
        /// Set in StartOpening and used later both to restore the player and to size and offset
        /// every door.
        /// </summary>
        public static Vector3 m_playerScale;
        public StageDirector()
        {

        }

        public static void StartOpening(CuttingGameMask mask, Action callback)
        {
            CuttingGameItem.TryFreezeItems();
            mask.ToggleNodeVisible(true, true);
            Character _character = Model<CuttingGameData>.Instance.m_player.GetComponent<Character>();
            // Removing the Rigidbody2D and disabling the collider keep the hidden player out of
            // physics until the opening ends, when a new body is added.
            GameObject.Destroy(_character.GetComponent<Rigidbody2D>());
            _character.GetComponent<Collider2D>().enabled = false;
            m_playerScale = Model<CuttingGameData>.Instance.m_player.transform.localScale;
            // Zero scale hides the player while the comic and the mask play.
            _character.transform.localScale = Vector3.zero;
            ComicCtr _comictCtr = new ComicCtr();
            _comictCtr.animationCallback = () =>
            {
                mask.Play(Model<CuttingGameData>.Instance.MaskAppear, true, true, () =>
                {
                    // Because opening is always true, only the challenge flag chooses the branch.
                    bool opening = true;
                    if (!Model<MyUserData>.Instance.isChallenge && opening)
                    {
                        // The player's start position is handed to the getOut animation as
                        // m_outDoorPosition and applied again in the callback after the animation
                        // finishes.
                        Vector3 _playerInitPosition = Model<CuttingGameData>.Instance.m_player.transform.position;
                        GameObject door = CreateDoor(false);
                        _character.transform.localPosition = door.transform.localPosition;
                        Model<CuttingGameData>.Instance.m_player.transform.localScale = m_playerScale;
                        _character.m_outDoorPosition = _playerInitPosition;
                        _character.m_animationCallback = () =>
                        {
                            GameObject.Destroy(door);
                            _character.transform.position = _playerInitPosition;
                            _character.GetComponent<Collider2D>().enabled = true;
                            // This new Rigidbody2D replaces the one destroyed at the start, and
                            // zeroing spin and rotation lets the player start upright.
                            Rigidbody2D p_rig = _character.gameObject.AddComponent<Rigidbody2D>();
                            p_rig.angularVelocity = 0f;
                            p_rig.rotation = 0;
                            // Items unfreeze and the rope is set up only once the player is back
                            // in place, and the caller's callback runs after that.
                            CuttingGameItem.TryUnFreezeItems(false);
                            CuttingGameItem.InitRope(true);
                            if (callback != null)
                            {
                                callback();
                            }
                        };
                        _character.PlayAnimation(E_animationType.getOut, 0, false);
                    }
                    else
                    {
                        // Challenge mode skips the door and restores the scale, the collider and a
                        // new Rigidbody2D at once.
                        Model<CuttingGameData>.Instance.m_player.transform.localScale = m_playerScale;
                        _character.GetComponent<Collider2D>().enabled = true;
                        Rigidbody2D p_rig = _character.gameObject.AddComponent<Rigidbody2D>();
                        CuttingGameItem.InitRope(true);
                        CuttingGameItem.TryUnFreezeItems(false);
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                });
            };
            // The code above runs only when the comic ends or is skipped, because all of it sits
            // inside animationCallback.
            _comictCtr.StartAnimation();
        }

        public static void StartEnding(CuttingGameMask mask, Action callback)
        {
            Character _player = Model<CuttingGameData>.Instance.m_player.GetComponent<Character>();
            // The door ending needs challenge mode off and a target named "key"; any other case,
            // including a null target, only plays the mask.
            if (!Model<MyUserData>.Instance.isChallenge && Model<CuttingGameData>.Instance.m_target != null &&
                Model<CuttingGameData>.Instance.m_target.name == "key")
            {
                GameObject.Destroy(Model<CuttingGameData>.Instance.m_target);
                GameObject door = CreateDoor(true);

                // The getIn target is the door's local position plus DoorOffset multiplied by the
                // door's x scale.
                _player.m_inDoorPosition = door.transform.localPosition + GameConsts.DoorOffset *
                                           door.transform.localScale.x;
                _player.m_animationCallback = () =>
                {
                    // GameObject.Destroy takes effect at the end of the frame, so the player's
                    // position can still be read for the mask just below.
                    GameObject.Destroy(_player.gameObject);
                    mask.Play(_player.transform.position, false, true, () =>
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                };
                _player.PlayAnimation(E_animationType.getIn, 0, false);
            }
            else
            {
                mask.Play(_player.transform.position, false, true, () =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
        }


        /// <summary>
        /// isIn sets the animation and the placement: an entry door goes DistanceBetweenDoor above
        /// the player, and an exit door goes twice that distance along negative x. For example,
        /// with a distance of 1 and the player at (0,0), the exit door starts at (-2,0).
        /// </summary>
        private static GameObject CreateDoor(bool isIn)
        {
            Vector3 doorPosition;
            string aniName;
            if (isIn)
            {
                aniName = "jinmen";
                doorPosition = Model<CuttingGameData>.Instance.m_player.transform.localPosition +
                               Vector3.up * GameConsts.DistanceBetweenDoor;
            }
            else
            {
                aniName = "chumen";
                Vector3 playerPosition = Model<CuttingGameData>.Instance.m_player.transform.localPosition;
                doorPosition = playerPosition - Vector3.right * GameConsts.DistanceBetweenDoor * 2;
            }

            GameObject doorPrefab =
                MonoSingleton<PoolManager>.instance.LoadPrefab<GameObject>("goods/Item/Door");
            // The door is parented to the player's parent, so its localPosition is in the same
            // space as the player's.
            GameObject doorObj = GameObject.Instantiate(doorPrefab,
                Model<CuttingGameData>.Instance.m_player.transform.parent);
            doorObj.transform.localPosition = doorPosition;
            // The offset is subtracted in world space after the local placement and scales with
            // the player's x scale.
            doorObj.transform.position -= GameConsts.DoorOffset*m_playerScale.x;
            // For example, a player scale of 0.5 and a DoorScale of 1 give a door scale of 1.
            doorObj.transform.localScale = m_playerScale * 2 * GameConsts.DoorScale;
            Renderer renderer = doorObj.GetComponent<Renderer>();
            if (renderer != null)
            {
                Model<LayerManager>.Instance.SetLayer(renderer, LayerGroup.Default, 0);
            }

            Spine.Unity.SkeletonAnimation sa = doorObj.GetComponent<Spine.Unity.SkeletonAnimation>();
            sa.state.SetAnimation(0, aniName, false);
            // The handler finds the door through m_door, so only the most recently created door is
            // tracked.
            sa.state.Complete += DoorAnimationComplete;
            Model<CuttingGameData>.Instance.m_door = doorObj;
            return doorObj;
        }

        /// <summary>
        /// The handler unsubscribes itself and then destroys whatever m_door holds, not the object
        /// tied to the completed trackEntry.
        /// </summary>
        private static void DoorAnimationComplete(TrackEntry trackEntry)
        {
            Spine.Unity.SkeletonAnimation sa =
                Model<CuttingGameData>.Instance.m_door.GetComponent<Spine.Unity.SkeletonAnimation>();
            sa.state.Complete -= DoorAnimationComplete;
            GameObject.Destroy(Model<CuttingGameData>.Instance.m_door);
        }
    }
}
