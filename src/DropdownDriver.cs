/*
 * Keeps a Dropdown's options equal to a name read from each item of a UIList, refreshing in every
 * OnGUI call and keeping the chosen entry by its text. Initialize finds the Dropdown on this
 * object and, if no list was assigned, takes the relation definitions list from EditorOverseer.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropdownDriver : MonoBehaviour
{
	[SerializeField] private UIList drivingList;
	[SerializeField] private string nameOfReferenceHolder = "RelationName";
	private Dropdown dropdown;
	
	private void Start()
	{
		Initialize();
	}
	
	private void Initialize()
	{
		if (dropdown == null) {
			dropdown = GetComponent<Dropdown>();
		}
		if (dropdown == null) {
			Debug.Log("DropdownDriver: No Dropdown could be found on this object!");
		}
		
		if (drivingList == null) {
			drivingList = EditorOverseer.Instance.relationDefinitionsList;
		}
		
		AdjustToDrivingList();
	}
	
	private void OnGUI()
	{
		AdjustToDrivingList();
	}

	private void AdjustToDrivingList()
	{
		//Remember previous selection
		string previousSelection = string.Empty;
		if (dropdown.options.Count > 0) {
			previousSelection = dropdown.options[dropdown.value].text;
		}
		
		//Match dropdown list to driving list
		while (dropdown.options.Count < drivingList.Items.Count) {
			dropdown.options.Add(new Dropdown.OptionData());
		}
		while (dropdown.options.Count > drivingList.Items.Count) {
			dropdown.options.RemoveAt(0);
		}
		
		//Set entries in dropdown list to entries in relation list and check for changed selection
		int selection = 0;
		
		for (int i = 0; i < dropdown.options.Count; i++) {
			dropdown.options[i].text = EditorUtility.ExtractValue(drivingList.Items[i], nameOfReferenceHolder, EditorUtility.Type.InputField);
			
			// If several entries share the old text, the last one wins. If none match, the first
			// entry is selected.
			if (dropdown.options[i].text == previousSelection) {
				selection = i;
			}
		}
		dropdown.value = selection;
		
		dropdown.RefreshShownValue();
	}
	
	public void ForceUpdate()
	{
		Initialize();
	}
}
