/*
 * Declares five enum values, from none at zero to year at four.
 */
using UnityEngine;

namespace com.puzzle.minigame.model
{
    [SerializeField]
    public enum E_vipType
    {
        none, weekly, week,month,year
    }
}
