/*
 * Plays a looping DragonBones animation on the child armature when the Magnet gains its first
 * item, and the idle animation when it loses its last. Start subscribes to both Magnet events.
 */
using UnityEngine;
using DragonBones;

public class MagnetEffects : MonoBehaviour
{
    private Magnet _magnet;

    private void Start()
    {
        _magnet = GetComponent<Magnet>();

        _magnet.OnEnterFirstItem += DoEnterFirstItem;
        _magnet.OnLeaveLastItem += DoLeaveLastItem;
    }

    private void DoEnterFirstItem()
    {
        ShowEffect(true);
    }

    private void DoLeaveLastItem()
    {
        ShowEffect(false);
    }
    
    private void ShowEffect(bool show)
    {
        UnityArmatureComponent ua = GetComponentInChildren<UnityArmatureComponent>();
        if (show)
        {
            ua.animation.Play("citiedong", 0);
        }
        else
        {
            ua.animation.Play("citiedaiji", -1);
        }
    }
}
