/*
 * An empty class with only a parameterless constructor and no fields or behavior.
 */
using UnityEngine;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.CatActor;

namespace com.puzzle.minigame.Models
{
    class ActorData
    {
        public ActorData()
        {

        }
    }
}
