/*
 * Collects a star when a CatActor.Character touches it: spawns the pooled Effects_Star effect at
 * the star, registers it through CutGameGit, shrinks the star to zero over one second and marks it
 * eaten. It then checks every active Star in the scene, and only when all are eaten does it store
 * this star as m_target and raise the fish-type target event at its position.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.model;
using DG.Tweening;
using UnityEngine;

namespace com.puzzle.minigame.game
{
    public class Star : BasicTarget
    {
        private bool hasEat;
        protected override void OnCollisionOnce(GameObject cat)
        {
            if (cat.GetComponent<CatActor.Character>() != null)
            {
                GameObject starEffects = PoolManager.instance.LoadEffects<GameObject>("Effects_Star");
                GameObject eff = Object.Instantiate(starEffects);
                CutGameGit.instance.AddGoods(eff);
                eff.transform.position = transform.position;
                transform.DOScale(0, 1);

                hasEat = true;
                // FindObjectsOfType returns only active objects, so inactive stars do not block
                // the win.
                Star[] stars = Object.FindObjectsOfType<Star>();
                bool win = true;
                foreach (Star star in stars)
                {
                    win &= star.hasEat;
                }

                if (win)
                {
                    Model<CuttingGameData>.Instance.m_target = gameObject;
                    NewEventManager.OnGetTarget(E_collisionType.fish, gameObject.transform.position);
                }
            }
        }
    }
}
