using UnityEngine;

namespace FastEffect
{
    /// <summary>
    /// Shows exactly one of its direct children, chosen by name; the others are hidden.
    /// </summary>
    public class SwitchObject : MonoBehaviour
    {
        /// <summary>
        /// Activates the child with that name and deactivates every other child. A name no child has
        /// hides them all.
        /// </summary>
        public void Toggle(string childName)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                child.gameObject.SetActive(child.name == childName);
            }
        }
    }
}
