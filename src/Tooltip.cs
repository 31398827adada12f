/*
 * Shows a copy of a tooltip object after the cursor has rested on this UI element for delay
 * seconds, and removes it once the cursor leaves or drifts too far. Pointer enter and exit events
 * only set a flag. Update times how long the mouse position has stayed unchanged, and creates the
 * copy under the display panel at the resting point plus cursorOffset.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField] private GameObject tooltipDisplayPanel;
	[SerializeField] private GameObject tooltipObject;
	[SerializeField] private bool appearAtCursor = true;
	[SerializeField] private Vector2 cursorOffset = Vector2.zero;
	[SerializeField] private float delay = 0.3f;
	[SerializeField] private float toleranceAfterDelay = 15.0f;
	
	private bool cursorOnGameObject;
	private Vector3 lastCursorPosition;
	private Vector3 positionOfActivation;
	private float constantCursorTime;
	private float distanceToActivationPosition;
	private GameObject displayCopy;

	private void Start()
	{
		if (tooltipDisplayPanel == null) {
			tooltipDisplayPanel = GameObject.Find("TooltipDisplayPanel");			
		}
		if (tooltipDisplayPanel == null) {
			Debug.Log("Tooltip: TooltipDisplayPanel was neither given, nor found by name!");
		}
		
		RectTransform rt = tooltipObject.GetComponent<RectTransform>();
		// The template is moved under this object and deactivated, so only the copies made from it
		// are ever visible.
		rt.SetParent(this.transform, false);
		
		tooltipObject.SetActive(false);
	}
	
	private void Update()
	{
		if (!cursorOnGameObject) {
			DeactivateTooltip();
			return;
		}
		
		if (Input.mousePosition == lastCursorPosition) {
			constantCursorTime += Time.deltaTime;
		}
		else {
			constantCursorTime = 0.0f;
		}
		
		if (constantCursorTime >= delay && displayCopy == null) {
			positionOfActivation = lastCursorPosition;
			ActivateTooltip();
		}
		else if (displayCopy != null) {
			distanceToActivationPosition = Vector3.Magnitude(positionOfActivation - Input.mousePosition);
			
			// With the defaults, the copy disappears once the cursor is more than 15 pixels from
			// where it rested. It returns after another 0.3 seconds of rest, because moving resets
			// constantCursorTime.
			if (distanceToActivationPosition > toleranceAfterDelay) {
				DeactivateTooltip();
			}
		}
		
		lastCursorPosition = Input.mousePosition;
	}

	private void ActivateTooltip()
	{
		if (displayCopy != null) {
			return;
		}
		
		displayCopy = Instantiate(tooltipObject);
		
		RectTransform rt = displayCopy.GetComponent<RectTransform>();
		rt.SetParent(tooltipDisplayPanel.transform, false);
		
		if (appearAtCursor) {
			rt.position = positionOfActivation + (Vector3)cursorOffset;
			
		}
		
		displayCopy.SetActive(true);
	}
	
	private void DeactivateTooltip()
	{
		if (displayCopy != null) {
			// displayCopy is not reset here. After Unity destroys the object it compares equal to
			// null, which lets the next activation go ahead.
			Destroy(displayCopy);
		}
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		cursorOnGameObject = true;
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		cursorOnGameObject = false;
	}
}
