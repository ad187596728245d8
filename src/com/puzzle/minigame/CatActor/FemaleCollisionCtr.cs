/*
 * Runs the target's win handling, then sends PlaySuccessAnimation to this object, which Female
 * answers with its success animation.
 */
using UnityEngine;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.game;
using DG.Tweening;

namespace com.puzzle.minigame.CatActor
{
    class FemaleCollisionCtr : TargetCollisionCtr
    {
        public override void OnCollisionPlayer()
        {
            base.OnCollisionPlayer();
            SendMessage("PlaySuccessAnimation");
        }
    }
}
