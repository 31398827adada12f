/*
 * Sizes a UI element to cover the whole screen under its parent Canvas, anchored to all edges and
 * centred. It repeats the sizing in every OnGUI call, so it follows resolution and scale changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class StretchToCanvas : MonoBehaviour
{
	private RectTransform rectTransform;
	private Vector3 rectScale;
	private Canvas canvas;
	
	private void Start()
	{
		rectTransform = gameObject.GetComponent<RectTransform>();
		rectScale = rectTransform.localScale;
		
		rectTransform.anchorMin = new Vector2(0, 0);
		rectTransform.anchorMax = new Vector2(1, 1);
		rectTransform.pivot = new Vector2(0.5f, 0.5f);
		rectTransform.anchoredPosition = new Vector2(0, 0);
		
		GameObject parentObj = gameObject.transform.parent.gameObject;
		canvas = parentObj.GetComponent<Canvas>();
		// Without a Canvas on the parent the field stays null, and AdjustSize then does nothing.
		if (canvas == null) {
			Debug.Log("StretchToCanvas: Parent is not a canvas! This should only be used in UI objects, which are the child of a canvas.");
			return;
		}
		
		AdjustSize();
	}
	
	private void OnGUI()
	{
		AdjustSize();
	}
	
	private void AdjustSize()
	{
		if (canvas == null) {
			return;
		}
		
		int width = Screen.width;
		int height = Screen.height;
		
		// Screen pixels are divided by the canvas scale factor and by the element's scale captured
		// in Start. For example, 1920 px at scaleFactor 2 and scale 1 gives 960.
		float rectX = (1.0f / rectScale.x) * (1.0f / canvas.scaleFactor) * width;
		float rectY = (1.0f / rectScale.y) * (1.0f / canvas.scaleFactor) * height;
		
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectX);
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectY);
	}
}
