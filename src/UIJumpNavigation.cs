/*
 * Adds Tab and Shift+Tab movement between UI controls by following each Selectable's navigation
 * links. On a Tab press it picks the next control, gives input fields a simulated click, and makes
 * the chosen control the EventSystem's selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIJumpNavigation : MonoBehaviour
{
    /// <summary>
    /// Holds the EventSystem that was current at Start; later changes to EventSystem.current are
    /// not picked up.
    /// </summary>
    private EventSystem system;

    private void Start() 
    {
        system = EventSystem.current;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            Selectable next = FindNextSelectable();
            if (next == null) { return; }

            InputField inputField = next.GetComponent<InputField>();
            if (inputField != null)
            {
                // A synthetic pointer click on the InputField activates it for typing.
                inputField.OnPointerClick(new PointerEventData(system));
            }

            system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
        }
    }

    private Selectable FindNextSelectable() 
    {
        // With nothing selected, Tab does nothing.
        if (system.currentSelectedGameObject == null) { return null; }

        bool goLeft = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
                        
        Selectable current = system.currentSelectedGameObject.GetComponent<Selectable>();
        Selectable possibility1 = null;
        Selectable possibility2 = null;
        if (!goLeft) 
        {
            possibility1 = current.FindSelectableOnRight();
            possibility2 = current.FindSelectableOnDown();
        }
        else 
        {
            possibility1 = current.FindSelectableOnLeft();
            possibility2 = current.FindSelectableOnUp();
        }

        // Forward tries the right neighbour and then the one below, and Shift tries the left
        // neighbour and then the one above. When both exist, the one closer in the hierarchy wins,
        // and ties go to the horizontal neighbour.
        if (possibility1 == null && possibility2 == null) { return null; }
        if (possibility2 == null) { return possibility1; }
        if (possibility1 == null) { return possibility2; }
        int distance1 = EditorUtility.HierarchyDistance(current.gameObject, possibility1.gameObject);
        int distance2 = EditorUtility.HierarchyDistance(current.gameObject, possibility2.gameObject);
        return (distance1 <= distance2) ? possibility1 : possibility2;
    }
}
