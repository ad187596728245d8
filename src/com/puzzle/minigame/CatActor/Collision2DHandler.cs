/*
 * Builds CollisionData from a Unity 2D collision, storing the collision and the hit object's actor
 * type. That type comes from a MonoActor on the other object, or stays defaultActor if there is
 * none. For any other C the data keeps its defaults.
 */
using UnityEngine;
using com.puzzle.minigame.Models;
namespace com.puzzle.minigame.CatActor
{
    class Collision2DHandler : ACollisionHandler
    {
        public override T GetCollisionData<T, C>(C collision)
        {
            CollisionData data = new CollisionData();
            if (typeof(C) == typeof(Collision2D))
            {
                var collision2D = collision as Collision2D;
                data.collision = collision2D;
                data.actorType = E_collisionType.defaultActor;
                MonoActor actor = collision2D.gameObject.GetComponent<MonoActor>();
                if (actor != null)
                {
                    data.actorType = actor.m_collisionHandler.PlayerType;
                }
            }
            // The cast through object compiles for any T, but at run time it works only when T is
            // CollisionData or a base of it.
            return (T)(object)data;
        }
    }
}
