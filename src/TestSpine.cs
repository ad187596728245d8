/*
 * Test hooks that dress Spine skeletons: a random dress entry applied to either the UI or the
 * world skeleton, a fixed hat sprite swap, and removal of glasses and hat. Only the world skeleton
 * path records the last applied id for each dress type in m_dressing.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using GameItem;

public class TestSpine : MonoBehaviour
{
    public SkeletonGraphic m_graphicAnimation;
    public SkeletonAnimation m_animation;
    public Sprite m_testSprite;
    public Sprite m_dressOff; 
    private Dictionary<E_dressType, int> m_dressing = new Dictionary<E_dressType, int>();

    void Start()
    {
        
    }

    
    void Update()
    {
        
    }

    public void ChangeUIAnimation()
    {
        com.puzzle.minigame.framework.models.Model<DressData>.Instance.GetData((data) => {
            // Integer Random.Range excludes its max, so with 4 entries the index falls between 0
            // and 3.
            int index = UnityEngine.Random.Range(0, data.Count);   
            DressTool.DressIn(m_graphicAnimation, data[index]);
        });
    }

    public void ChangeAnimation()
    {
        com.puzzle.minigame.framework.models.Model<DressData>.Instance.GetData((data) => {
            int index = UnityEngine.Random.Range(0, data.Count);     
            DressTool.DressIn(m_animation, data[index]);
            // The ContainsKey check keeps Add from throwing on a type already recorded; the else
            // branch overwrites its id, so each type holds only its latest pick.
            if (!m_dressing.ContainsKey(data[index].type))
            {
                m_dressing.Add(data[index].type, data[index].id);
            }
            else
            {
                m_dressing[data[index].type] = data[index].id;
            }
        });
    }

    public void ChangeHat()
    {  
        DressTool.ChangeSkinAttachment<SkeletonAnimation>(m_animation, m_testSprite, new SlotInfo("role_skin_hat", "role_skin_hat"));       
    }

    public void DressOff()
    {
        DressTool.GetOff(m_animation, E_dressType.glass);
        DressTool.GetOff(m_animation, E_dressType.hat);
    }

}
