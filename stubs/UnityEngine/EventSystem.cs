// Stand-in for the Unity engine: the event system, which holds the selection and sends pointer enter
// and exit as the cursor moves over UI objects.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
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
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        private readonly List<Behaviour> hovered = new List<Behaviour>();

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // Only the reference is stored; Unity also sends deselect to the old selection and
            // select to the new one.
            currentSelectedGameObject = selected;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        private void Awake()
        {
            current = this;
        }

        /// <summary>Enter for the handlers the cursor has moved onto, exit for those it has left.</summary>
        private void Update()
        {
            // Only enter and exit are sent; OnPointerClick is never called here, unlike Unity's
            // input module.
            PointerEventData eventData = new PointerEventData(this);
            Vector2 cursor = Input.mousePosition;
            foreach (Behaviour behaviour in Player.behaviours.ToArray())
            {
                if (!(behaviour is IPointerEnterHandler) && !(behaviour is IPointerExitHandler))
                {
                    continue;
                }
                RectTransform rectTransform = behaviour.transform as RectTransform;
                // This only tests each rectangle against the cursor, with no raycast, so
                // overlapping handlers all get enter; in Unity a raycast picks the hovered
                // objects.
                bool inside = rectTransform != null && behaviour.isActiveAndEnabled && OnShownCanvas(behaviour.transform)
                    && rectTransform.ScreenRect().Contains(cursor);
                if (inside && !hovered.Contains(behaviour))
                {
                    hovered.Add(behaviour);
                    (behaviour as IPointerEnterHandler)?.OnPointerEnter(eventData);
                }
                else if (!inside && hovered.Remove(behaviour))
                {
                    (behaviour as IPointerExitHandler)?.OnPointerExit(eventData);
                }
            }
        }

        private static bool OnShownCanvas(Transform transform)
        {
            for (Transform ancestor = transform; ancestor != null; ancestor = ancestor.parent)
            {
                Canvas canvas = ancestor.GetComponent<Canvas>();
                if (canvas != null)
                {
                    return canvas.enabled;
                }
            }
            return false;
        }
    }
}
