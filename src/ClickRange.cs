/*
 * At Start, makes this object's Button, added if missing, forward each click to m_target's onClick
 * listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickRange : MonoBehaviour
{
    
    public Button m_target;

    private void Start()
    {
        Button button = this.GetComponent<Button>();
        if (button == null)
        {
            button = this.gameObject.AddComponent<Button>();
        }
        button.onClick.AddListener(this.m_target.onClick.Invoke);
    }
}
