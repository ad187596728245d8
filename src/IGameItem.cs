/*
 * Switches the object's 2D collider on or off, and does nothing if there is none.
 */
using com.puzzle.minigame.bases;
using UnityEngine;

public class IGameItem : MonoBehaviour
{
    public void ToggleColliderEnable(bool enable)
    {
        Collider2D myCol = this.gameObject.GetComponent<Collider2D>();
        if (null != myCol)
        {
            myCol.enabled = enable;
        }
    }
}
