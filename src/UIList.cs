/*
 * Lays out a RectTransform's child items as one row or column. Start stores the container's
 * original anchors and offsets, runs the subclass hook, then runs UpdateList, which OnGUI also
 * calls on every GUI event. Each update first sizes the container to fit the items plus the edge
 * offsets, optionally no smaller than its original size. It then places each item from the
 * top-left corner with a fixed gap between items. Subclasses fill Items, and the helpers at the
 * end map "along the list" and "across the list" to the x and y axes.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public abstract class UIList : MonoBehaviour
{
	public enum UIListDirection
	{
		Vertical,
		Horizontal,
	}
	
	[SerializeField]
	protected UIListDirection listDirection;
	/// <summary>
	/// Sizing uses only the absolute values of both offsets; ArrangeItems uses
	/// offsetToContainerTopLeft.x as it is and always moves y downward.
	/// </summary>
	[SerializeField]
	protected Vector2 offsetToContainerTopLeft = Vector2.zero;
	[SerializeField]
	protected Vector2 offsetToContainerBottomRight = Vector2.zero;
	
	/// <summary>
	/// When set, the container never shrinks below its baseline parent-relative size on either
	/// axis.
	/// </summary>
	[SerializeField]
	protected bool keepMinimalContainerSize;
	/// <summary>
	/// When set, only the size along the list follows the items; the size across is taken from the
	/// baseline parent-relative size.
	/// </summary>
	[SerializeField]
	protected bool expandListOnlyInDirection;
	
	/// <summary>
	/// Stretches each item across the list to the container's size minus both offsets on that axis.
	/// </summary>
	[SerializeField]
	protected bool expandItemsToFillContainer;
	[SerializeField]
	protected float spaceBetweenItems;
	
	
	private List<GameObject> items = new List<GameObject> (10);
	public List<GameObject> Items
	{
		get { return (items); }
		protected set { items = value; }
	}
	
	private RectTransform container;
	/// <summary>
	/// Baseline from Start or SetContainer. ParentRelativeContainerSize reads these instead of the
	/// live RectTransform, so resizing the container doesn't change the baseline.
	/// </summary>
	private Vector2 referenceAnchorMin;
	private Vector2 referenceAnchorMax;
	private Vector2 referenceOffsetMin;
	private Vector2 referenceOffsetMax;
	
	protected abstract void StartExtension();

	
	/// <summary>
	/// The container and baseline must be set before StartExtension and UpdateList, since sizing
	/// reads container.parent and the baseline.
	/// </summary>
	protected virtual void Start()
	{
		container = GetComponent<RectTransform> ();
		SetContainer (container.anchorMin, container.anchorMax, container.offsetMin, container.offsetMax);
		
		StartExtension ();
		UpdateList ();
	}
	/// <summary>
	/// OnGUI can fire several times per frame, so layout, and any synchronization a subclass adds
	/// to UpdateList, runs at that rate.
	/// </summary>
	protected void OnGUI()
	{
		UpdateList ();
	}
	protected virtual void UpdateList()
	{
		ResizeContainer ();
		ArrangeItems ();
	}
	
	
	/// <summary>
	/// SetParent with false keeps the item's local values rather than its world position. The
	/// top-left anchors and pivot make anchoredPosition an offset from the container's top-left
	/// corner, which ArrangeItems relies on.
	/// </summary>
	protected void FormatItemForList(GameObject item)
	{
		// Add item as new child on us.
		item.transform.SetParent (transform, false);
		
		// Format the item to appear in list correctly.
		RectTransform itemRectTransform = item.GetComponent<RectTransform> ();
		itemRectTransform.anchorMin = new Vector2 (0, 1);
		itemRectTransform.anchorMax = new Vector2 (0, 1);
		itemRectTransform.pivot = new Vector2 (0, 1);
	}
	
	
	protected void ResizeContainer()
	{
		// Example for a vertical list with items 30 and 40 high, a gap of 5 and offsets of y -10
		// and 10: the height along the list is 30 + 5 + 40 + 10 + 10 = 95, raised to the baseline
		// height if keepMinimalContainerSize is set and the baseline is larger.
		Vector2 parentRelativeContainerDims = ParentRelativeContainerSize ();
		
		float dimsInDirection = CombinedExtentOfItems (listDirection);
		float dimsOutDirection;
		
		if (expandListOnlyInDirection)
		{
			dimsOutDirection = ValueInDirection (parentRelativeContainerDims, PerpendicularDirection (listDirection));
		}
		else
		{
			dimsOutDirection = CombinedExtentOfItems (PerpendicularDirection (listDirection));
		}

		if (keepMinimalContainerSize)
		{
			dimsInDirection = Mathf.Max (dimsInDirection, ValueInDirection (parentRelativeContainerDims));
			dimsOutDirection = Mathf.Max (dimsOutDirection, ValueInDirection (parentRelativeContainerDims, PerpendicularDirection(listDirection)));
		}
		
		
		RectTransform rectTransform = (RectTransform)transform;
		SetRectTransformSize (rectTransform, dimsInDirection, dimsOutDirection);
	}

	// Sum item extent in the UIListDirection in local space.
	private float CombinedExtentOfItems(UIListDirection direction)
	{
		float dims = 0;
		
		// Along the list, item sizes are summed with a gap only between neighbours, so n items add
		// n - 1 gaps; an empty list yields just the two offsets.
		if (direction == listDirection)
		{
			for (int i = 0; i < items.Count; ++i)
			{
				GameObject item = items [i];
				RectTransform itemTransform = item.GetComponent<RectTransform> ();
				
				dims += ValueInDirection (itemTransform.rect.size);
				
				if (i + 1 < items.Count)
				{
					dims += spaceBetweenItems;
				}
			}

			dims += Mathf.Abs (ValueInDirection (offsetToContainerTopLeft)) + Mathf.Abs (ValueInDirection (offsetToContainerBottomRight));
		}
		
		if (direction != listDirection)
		{
			// Across the list, only the largest item counts, since items sit side by side on that
			// axis.
			float maxExtent = 0;
			
			for (int i = 0; i < items.Count; ++i)
			{
				GameObject item = items [i];
				RectTransform itemTransform = item.GetComponent<RectTransform> ();
				
				float orthogonalSize = ValueInDirection (itemTransform.rect.size, PerpendicularDirection (listDirection));
				
				if (orthogonalSize > maxExtent)
				{
					maxExtent = orthogonalSize;
				}
			}
			
			dims += maxExtent;
			
			dims += Mathf.Abs (ValueInDirection (offsetToContainerTopLeft, PerpendicularDirection (listDirection))) + Mathf.Abs (ValueInDirection (offsetToContainerBottomRight, PerpendicularDirection (listDirection)));
		}
		
		return (dims);
	}
	
	
	protected void ArrangeItems()
	{
		// Unity UI y grows upward, so the first item's y is forced to or below zero to place items
		// downward from the top edge.
		Vector2 currentDirectionPosition = new Vector2 (offsetToContainerTopLeft.x, -Mathf.Abs (offsetToContainerTopLeft.y));
		Vector2 lastDirectionOffset = Vector2.zero;

		for (int i = 0; i < Items.Count; ++i)
		{
			GameObject item = Items [i];
			// Items added by DynamicList start inactive and are shown here on their first
			// arrangement.
			item.SetActive(true);
			
			RectTransform itemRectTransform = item.GetComponent<RectTransform> ();
			
			if (expandItemsToFillContainer)
			{
				ExpandItemToFillContainer (item);
			}
			
			Vector2 adjustedDirectionPosition;
			
			// Each item starts where the previous one did, shifted by that item's size plus the
			// gap. For a vertical list with offset (5, 10), heights 30 and 40 and a gap of 5, the
			// first item sits at (5, -10) and the second at (5, -45).
			switch(listDirection)
			{
			case UIListDirection.Horizontal:
				adjustedDirectionPosition = currentDirectionPosition + VectorInDirection (lastDirectionOffset);
				if (i > 0)
				{
					adjustedDirectionPosition += VectorInDirection (spaceBetweenItems);
				}
				break;
			
			case UIListDirection.Vertical:
			default:
				adjustedDirectionPosition = currentDirectionPosition - VectorInDirection (lastDirectionOffset);
				if (i > 0)
				{
					adjustedDirectionPosition -= VectorInDirection (spaceBetweenItems);
				}
				break;
			}
			
			itemRectTransform.anchoredPosition = adjustedDirectionPosition;
			
			currentDirectionPosition = adjustedDirectionPosition;
			// The whole size is stored; VectorInDirection keeps only its along-list part for the
			// next step.
			lastDirectionOffset = itemRectTransform.rect.size;
		}
	}
	
	/// <summary>
	/// Keeps the item's size along the list and sets its size across. Example: a vertical list in a
	/// container 180 wide with x offsets 5 and -5 gives items 170 wide.
	/// </summary>
	private void ExpandItemToFillContainer(GameObject item)
	{
		RectTransform itemRectTransform = item.GetComponent<RectTransform> ();
		RectTransform containerRectTransform = (RectTransform)transform;
		
		float itemSizeInDirection = ValueInDirection (itemRectTransform.rect.size);
		float containerSizeOutDirection = ValueInDirection (containerRectTransform.rect.size, PerpendicularDirection (listDirection));

		// Abs of each offset, as CombinedExtentOfItems takes them, so the item leaves room for both.
		float totalOffsetOutDirection = Mathf.Abs (ValueInDirection (offsetToContainerTopLeft, PerpendicularDirection (listDirection))) + Mathf.Abs (ValueInDirection (offsetToContainerBottomRight, PerpendicularDirection (listDirection)));
		
		float itemSizeOutDirection = containerSizeOutDirection - totalOffsetOutDirection;
		
		SetRectTransformSize (itemRectTransform, itemSizeInDirection, itemSizeOutDirection);
	}
	
	
	/// <summary>
	/// Converts along and across sizes to axes: a horizontal list uses sizeInDirection as width,
	/// and a vertical one uses it as height.
	/// </summary>
	protected void SetRectTransformSize(RectTransform rectTransform, float sizeInDirection, float sizePerpendicular)
	{
		if (listDirection == UIListDirection.Horizontal)
		{
			rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, sizeInDirection);
			rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, sizePerpendicular);
		}
		else
		{
			rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, sizePerpendicular);
			rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, sizeInDirection);
		}
	}
	
	
	/// <summary>
	/// Follows RectTransform's own rule: the anchor span times the parent size, plus offsetMax
	/// minus offsetMin. Example: anchors 0 to 1 on x, parent width 200, offsetMin.x 10 and
	/// offsetMax.x -10 give 200 - 20 = 180.
	/// </summary>
	protected Vector2 ParentRelativeContainerSize()
	{
		RectTransform containerParentRectTransform = (RectTransform)container.parent;
		Vector2 parentContainerSize = containerParentRectTransform.rect.size;
		
		Vector2 parentRelativeContainerSize = Vector2.zero;
		parentRelativeContainerSize.x = (referenceAnchorMax.x - referenceAnchorMin.x) * parentContainerSize.x;
		parentRelativeContainerSize.y = (referenceAnchorMax.y - referenceAnchorMin.y) * parentContainerSize.y;
		
		parentRelativeContainerSize.x += referenceOffsetMax.x - referenceOffsetMin.x;
		parentRelativeContainerSize.y += referenceOffsetMax.y - referenceOffsetMin.y;
		
		return (parentRelativeContainerSize);
	}
	
	
	/// <summary>
	/// Replaces the baseline; the new values affect the next UpdateList.
	/// </summary>
	public void SetContainer(Vector2 anchorMin, Vector2 anchorMax, Vector2 offsetMin, Vector2 offsetMax)
	{
		referenceAnchorMin = anchorMin;
	    referenceAnchorMax = anchorMax;
		referenceOffsetMin = offsetMin;
		referenceOffsetMax = offsetMax;
	}
	
	
	/// <summary>
	/// Unity's Destroy is deferred to the end of the frame, but Items is emptied now, so the next
	/// layout pass already ignores the items.
	/// </summary>
	public void RemoveAll()
	{
		foreach (GameObject item in Items)
		{
			GameObject.Destroy(item);
		}
		
		Items.Clear ();
	}
	
	
	// Input vector is expected to have a value of 0 along the direction opposing
	// the defined list direciton, e.g., in Unity's UI coordinate system (AKA y axis flipped) a vertically
	// defined list would use the x axis as its 0.
	protected Vector2 VectorInDirection(Vector2 vector)
	{
		return (VectorInDirection(vector, listDirection));
	}
	
	/// <summary>
	/// Vertical keeps only y and horizontal keeps only x, so adding the result moves a position
	/// along the list alone.
	/// </summary>
	protected Vector2 VectorInDirection(Vector2 vector, UIListDirection direction)
	{
		Vector2 resultant;
		
		if (direction == UIListDirection.Vertical)
		{
			resultant = new Vector2 (0, vector.y);
		}
		else
		{
			resultant = new Vector2 (vector.x, 0);
		}
		
		return (resultant);
	}
	
	protected Vector2 VectorInDirection(float value)
	{
		return (VectorInDirection (value, listDirection));
	}
	
	protected Vector2 VectorInDirection(float value, UIListDirection direction)
	{
		Vector2 resultant;
		
		if (direction == UIListDirection.Vertical)
		{
			resultant = new Vector2 (0, value);
		}
		else
		{
			resultant = new Vector2 (value, 0);
		}
		
		return (resultant);
	}
	
	protected float ValueInDirection(Vector2 vector)
	{
		return ValueInDirection (vector, listDirection);
	}
	
	/// <summary>
	/// Reads the component along the given direction: y for vertical, x for horizontal.
	/// </summary>
	protected float ValueInDirection(Vector2 vector, UIListDirection direction)
	{
		if (direction == UIListDirection.Vertical)
		{
			return (vector.y);
		}
		else
		{
			return (vector.x);
		}
	}
	
	
	/// <summary>
	/// Only two directions exist, so each maps to the other.
	/// </summary>
	protected UIListDirection PerpendicularDirection(UIListDirection direction)
	{
		UIListDirection resultantDirection;
		if (direction == UIListDirection.Vertical)
		{
			resultantDirection = UIListDirection.Horizontal;
		}
		else
		{
			resultantDirection = UIListDirection.Vertical;
		}
		
		return resultantDirection;
	}
}
