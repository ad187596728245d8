// Stand-in for UnityEngine.EventSystems (Unity UI): no UI raycasts; what lies under the pointer is reported by the player.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components, with the life-cycle hooks Unity's UI classes override.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>
    /// The scene's event system. The player tells it what the pointer is over: PointerOverUI and
    /// ObjectsUnderPointer (topmost first).
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>Whether the pointer is over a UI object, as the player reports.</summary>
        public static bool PointerOverUI;

        /// <summary>The objects under the pointer, topmost first, as the player reports.</summary>
        public static readonly List<GameObject> ObjectsUnderPointer = new List<GameObject>();

        static EventSystem()
        {
            Engine.Resetting += () =>
            {
                current = null;
                PointerOverUI = false;
                ObjectsUnderPointer.Clear();
            };
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
            base.OnDisable();
        }

        public bool IsPointerOverGameObject()
        {
            return PointerOverUI;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return PointerOverUI;
        }

        public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject go in ObjectsUnderPointer)
            {
                if (go != null)
                {
                    raycastResults.Add(new RaycastResult { gameObject = go });
                }
            }
        }
    }
}
