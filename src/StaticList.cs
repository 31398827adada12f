/*
 * A UIList with a fixed set of items from the Inspector, added to Items once at Start and then
 * laid out like any other list.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class StaticList : UIList
{
	[SerializeField]
	protected List<GameObject> staticItems = new List<GameObject>();
	
	
	protected override void StartExtension()
	{
		foreach (GameObject item in staticItems)
		{
			GameObject instance = item;
			
			// Prefab assets have no scene name, so they are cloned; objects already in a scene are
			// reparented and used as they are.
			if (instance.gameObject.scene.name == null)
			{
				instance = GameObject.Instantiate(item);
			}
			
			FormatItemForList(instance);
			
			Items.Add(instance);
		}
	}
}
