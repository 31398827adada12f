/*
 * Grows and shrinks a UIList at run time: AddItem clones the dynamicItem template, parents and
 * formats it, runs the subclass hook, appends it and hides it until ArrangeItems shows it again.
 * RemoveItem destroys whichever item the subclass hook picks.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public abstract class DynamicList : UIList
{
	[SerializeField]
	protected GameObject dynamicItem;
	
	
	public void AddItem()
	{
		GameObject instance = GameObject.Instantiate(dynamicItem);
		
		FormatItemForList(instance);
		
		AddItemExtension(instance);
		
		Items.Add (instance);
		
		instance.SetActive(false);
	}
	
	public void RemoveItem()
	{
		if (Items.Count == 0)
		{
			return;
		}
		
		GameObject instance = RemoveItemExtension();
		
		// A null pick leaves Items unchanged, so a caller looping until a count is reached needs
		// the hook to find an item.
		if (instance == null)
		{
			return;
		}
		
		Items.Remove(instance); 
		GameObject.Destroy (instance);
	}
	
	
	protected abstract void AddItemExtension(GameObject item);
	protected abstract GameObject RemoveItemExtension();
}
