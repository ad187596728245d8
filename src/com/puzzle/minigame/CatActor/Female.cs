/*
 * Handles the female target's collisions. On Start it uses an ACollisionCtr already on the object,
 * or adds a FemaleCollisionCtr, and initializes it with the controller's own m_type. Each 2D
 * collision is passed to that controller. PlaySuccessAnimation, reached by SendMessage, loops the
 * "jiesuan" Spine animation on track 0.
 */
using UnityEngine;
using Spine.Unity;
using com.puzzle.minigame.Models;
namespace com.puzzle.minigame.CatActor
{
    class Female : MonoBehaviour
    {
        ACollisionCtr m_collisionCtr;
        SkeletonAnimation m_animator;
        // Start is called before the first frame update
        void Start()
        {
            m_collisionCtr = gameObject.GetComponent<ACollisionCtr>();
            m_animator = GetComponent<SkeletonAnimation>();
            if (m_collisionCtr == null)
            {
                m_collisionCtr = gameObject.AddComponent<FemaleCollisionCtr>();
            }
            m_collisionCtr.Init(m_collisionCtr.m_type);
        }
        private void OnCollisionEnter2D(Collision2D collision)
        {
            m_collisionCtr.HandleCollision<Collision2D>(collision);
        }
        public void PlaySuccessAnimation()
        {
             m_animator.state.SetAnimation(0, "jiesuan", true);            
        }
    }
}
