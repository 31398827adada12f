using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

/// <summary>
/// Keeps one item per entry of a driving list, each showing that entry's ID, ordered like the
/// driving list and optionally leaving out the entry equal to this list's own identity.
/// </summary>
public class CrossReferenceList : DynamicList
{
	[SerializeField]
	protected DynamicList drivingList;
	[SerializeField]
	protected InputField selfIdentity;
	
	[SerializeField]
	// [OPTIONAL] Collision between dynamic items driving this list
	// and the the idendity of this list as a potential dynamic item
	// is possible should this bool be set to true.
	protected bool referenceSelf = false;
	
	[SerializeField]
	protected string nameOfDriverField = "SwarmName";
	[SerializeField]
	protected string nameOfReferenceText = "ReferenceName";
	
	/// <summary>
	/// When no driving list is assigned, the nearest DynamicList on an ancestor is used.
	/// </summary>
	protected override void StartExtension()
	{
		if (drivingList == null)
		{
			FindDrivingList();
		}
	}
	
	protected override void UpdateList()
	{
		// Without a driving list the list is neither synced nor laid out.
		if (drivingList == null)
		{
			return;
		}
		
		AdjustToDrivingList();
		
		base.UpdateList();
	}
	
	
	protected void FindDrivingList()
	{
		GameObject parent = gameObject;
		
		// The search starts at the parent, so a DynamicList on this same object is never picked.
		while (drivingList == null && parent.transform.parent != null)
		{
			parent = parent.transform.parent.gameObject;
			drivingList = parent.GetComponent<DynamicList>();
		}
		
		if (drivingList == null)
		{
			Debug.Log ("CrossReferenceList: No driving Dynamic List could be found!");
		}
		
	}
	
	
	protected void AdjustToDrivingList()
	{
		// Adjust number of items to driving list.
		int targetNumberOfItems = drivingList.Items.Count;
		
		if (!referenceSelf && EditorUtility.IndexOfID(drivingList.Items, nameOfDriverField, EditorUtility.Type.InputField, EditorUtility.ID(selfIdentity)) != -1)
		{
			// Since we cannot reference self on our own list,
			// we reduce the target number of items by one.
			--targetNumberOfItems;
		}
		
		// With an empty driving list and self excluded the target would be -1.
		if (targetNumberOfItems < 0)
		{
			targetNumberOfItems = 0;
		}
		
		while (targetNumberOfItems > Items.Count)
		{
			AddItem ();
		}
		
		// RemoveItem drops an orphaned item or else a duplicated one and does nothing when there is
		// neither, so this loop depends on one of them existing whenever the count is too high.
		while (targetNumberOfItems < Items.Count)
		{
			RemoveItem ();
		}
		
		// Ensure that items as referenced inside our own list all refer
		// to items of the driving list.
		int sortingIteration = 0;
		// sortingIteration counts only the entries that are kept, so matched items are packed to
		// the front in driving-list order.
		foreach(GameObject drivingItem in drivingList.Items)
		{
			string referenceID = EditorUtility.ExtractValue(drivingItem, nameOfDriverField, EditorUtility.Type.InputField);
			string selfReferenceID = EditorUtility.ID (selfIdentity);
			
			if (!referenceSelf && selfReferenceID == referenceID)
			{
				continue;
			}
			
			// An existing item with this ID is reused; otherwise an orphaned or duplicated item
			// takes the ID.
			int indexOfItem = EditorUtility.IndexOfID(Items, nameOfReferenceText, EditorUtility.Type.Text, referenceID);
			
			if (indexOfItem == -1)
			{
				indexOfItem = FindOrphanedItem ();
			}
			
			if (indexOfItem == -1)
			{
				Debug.Log("CrossReferenceList: Impossible combination of events!");
			}
			
			Text textContainer = Items[indexOfItem].transform.Find(nameOfReferenceText).gameObject.GetComponent<Text>();
			textContainer.text = referenceID;
			
			SwapReferenceIndices (indexOfItem, sortingIteration);
			++sortingIteration;
		}
	}
	
	
	protected void SwapReferenceIndices(int originalIndex, int newIndex)
	{
		if (originalIndex == newIndex)
		{
			return;
		}
		
		GameObject tempItem = Items[newIndex];
		
		Items[newIndex] = Items[originalIndex];
		Items[originalIndex] = tempItem;
	}
	
	protected override void AddItemExtension(GameObject item)
	{
		// No further extension required so far.
	}
	
	/// <summary>
	/// Picks an item whose reference matches no driving entry or, failing that, one that repeats an
	/// earlier item's reference; returns null when every item matches a driving entry of its own.
	/// </summary>
	protected override GameObject RemoveItemExtension()
	{
		// Since the number of items inside our own list always has to match
		// the number of items inside the driving list our top priority
		// where found two way relationships are concerned is to eliminate
		// any orphaned items inside our own list.
		
		foreach (GameObject listItem in Items)
		{
			string referenceName = EditorUtility.ExtractValue(listItem, nameOfReferenceText, EditorUtility.Type.Text);
			
			if (EditorUtility.IndexOfID(drivingList.Items, nameOfDriverField, EditorUtility.Type.InputField, referenceName) == -1)
			{
				return listItem;
			}
		}
		
		int duplicatedItem = FindOrphanedItem ();
		return duplicatedItem == -1 ? null : Items[duplicatedItem];
	}
	
	
	/// <summary>
	/// Returns the first item whose reference is gone from the driving list or, failing that, a
	/// second item with the same reference as an earlier one; returns -1 when every reference is
	/// present once.
	/// </summary>
	protected int FindOrphanedItem()
	{
		for (int listIterator = 0; listIterator < Items.Count; ++listIterator)
		{
			string referenceName = EditorUtility.ExtractValue(Items[listIterator], nameOfReferenceText, EditorUtility.Type.Text);

			if (EditorUtility.IndexOfID(drivingList.Items, nameOfDriverField, EditorUtility.Type.InputField, referenceName) == -1)
			{
				return listIterator;
			}
			
			for (int indexIterator = 0; indexIterator < Items.Count; ++indexIterator)
			{
				if (indexIterator == listIterator)
				{
					continue;
				}
				
				string indexReferenceName = EditorUtility.ExtractValue(Items[indexIterator], nameOfReferenceText, EditorUtility.Type.Text);
				
				if (indexReferenceName == referenceName)
				{
					return indexIterator;
				}
			}
		}
		
		return -1;
	}
}
