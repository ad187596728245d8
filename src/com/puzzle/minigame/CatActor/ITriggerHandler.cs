/*
 * Declares a callback contract that receives a 2D collider and the sending GameObject.
 */
using UnityEngine;

namespace com.puzzle.minigame.CatActor
{
   public interface ITriggerHandler
   {
      void OnTrigger(Collider2D collision, GameObject sender);
   }
}
