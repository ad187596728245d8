/*
 * Handles a plain target. On Start it keeps an ACollisionCtr already on the object, or adds a
 * TargetCollisionCtr, and initializes it with the controller's own m_type. Each 2D collision is
 * then passed to that controller.
 */
using UnityEngine;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.game;
using DG.Tweening;
namespace com.puzzle.minigame.CatActor
{
    class Target : MonoBehaviour
    {
        ACollisionCtr m_collisionCtr;
        // Start is called before the first frame update
        void Start()
        {
            m_collisionCtr = gameObject.GetComponent<ACollisionCtr>();
            if (m_collisionCtr == null)
            {
                m_collisionCtr = gameObject.AddComponent<TargetCollisionCtr>();
            }
            // A controller added just above is initialized with its default m_type.
            m_collisionCtr.Init(m_collisionCtr.m_type);
        }
        private void OnCollisionEnter2D(Collision2D collision)
        {
            m_collisionCtr.HandleCollision<Collision2D>(collision);
        }
    }
}
