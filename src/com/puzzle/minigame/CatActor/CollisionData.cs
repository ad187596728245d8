/*
 * Holds the Unity 2D collision and the type of actor hit; new instances start with no collision
 * and defaultActor.
 */
using com.puzzle.minigame.Models;
using UnityEngine;
namespace com.puzzle.minigame.CatActor
{
    public class CollisionData
    {
        public Collision2D collision;
        public E_collisionType actorType;
        public CollisionData()
        {
            actorType = E_collisionType.defaultActor;
            collision = null;
        }
    }
}
