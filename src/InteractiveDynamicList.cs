/*
 * A DynamicList whose items are toggles sharing one ToggleGroup, so at most one item is selected.
 * Removal and ActiveItem both go by the toggle that is on.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

using System.Collections.Generic;

public class InteractiveDynamicList : DynamicList
{
	ToggleGroup toggleGroup;
	
	protected override void StartExtension()
	{
		
	}
	
	
	/// <summary>
	/// Looks up the ToggleGroup on this GameObject once and caches it; a missing group is logged
	/// and returned as null.
	/// </summary>
	protected ToggleGroup FetchToggleGroup()
	{
		if (toggleGroup != null)
		{
			return (toggleGroup);
		}
		
		toggleGroup = GetComponent<ToggleGroup> ();
		
		if (toggleGroup == null)
		{
			Debug.Log ("InteractiveDynamicList: No Toggle Group found!");
		}
		
		return (toggleGroup);
	}
	
	protected override void AddItemExtension(GameObject item)
	{
		Toggle toggle = item.GetComponent<Toggle> ();
		
		if (toggle == null)
		{
			Debug.Log ("InteractiveDynamicList: List Item missing toggle!");
		}
		
		toggle.group = FetchToggleGroup ();
	}

	/// <summary>
	/// Removes only the selected item. With nothing selected it returns null, so RemoveItem leaves
	/// the list unchanged.
	/// </summary>
	protected override GameObject RemoveItemExtension()
	{
		// First look for active item.
		foreach (GameObject listItem in Items)
		{
			Toggle toggle = listItem.GetComponent<Toggle>();
			
			if (toggle.isOn)
			{
				return listItem;
			}
		}
		
		return null;
	}
	
	
	public GameObject ActiveItem()
	{
		return ActiveItem (out _);
	}
	
	/// <summary>
	/// Returns the first item whose toggle is on, with its index in Items; for example, with the
	/// third item selected, index is 2. With none on, it returns null and index -1.
	/// </summary>
	public GameObject ActiveItem(out int index)
	{
		index = 0;
		while (index < Items.Count)
		{
			if (Items[index].GetComponent<Toggle>().isOn)
			{
				return Items[index];
			}
			
			++index;
		}
		
		index = -1;
		return null;
	}
}
