/*
 * Mirrors the scenario files in IOManager's scenarios folder as a selectable list. The layout base
 * calls UpdateList from OnGUI, so the folder is rescanned and the item count and labels are synced
 * to the file names each time. DeleteFile removes the file of the selected item from disk and
 * resyncs at once.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.IO;

public class FileExplorerList : InteractiveDynamicList
{
	private string[] scannedFiles;
	
	
	protected override void StartExtension()
	{
		
	}
	
	protected override void UpdateList()
	{
		base.UpdateList ();
		ScanFiles ();
		SynchronizeToFiles ();
	}
	
	
	protected void ScanFiles()
	{
		// Only names ending in the scenario extension are kept, and the extension is then cut off,
		// so "level.lss" is listed as "level".
		scannedFiles = Directory.GetFiles(IOManager.Instance.ScenariosPath, "*" + IOManager.fileEnding);
		
		for (int iterator = 0; iterator < scannedFiles.Length; ++iterator)
		{
			string fileName = Path.GetFileName(scannedFiles[iterator]);
			fileName = fileName.Substring(0, fileName.Length - IOManager.fileEnding.Length);
			
			scannedFiles [iterator] = fileName;
		}
	}

	protected void SynchronizeToFiles()
	{
		while (scannedFiles.Length > Items.Count)
		{
			AddItem ();
		}
		
		while (scannedFiles.Length < Items.Count)
		{
			RemoveItem ();
		}

		// Labels are reassigned by index every pass, so which item is removed earlier does not
		// matter.
		for(int iterator = 0; iterator < Items.Count; ++iterator)
		{
			Items [iterator].GetComponentInChildren<Text>().text = scannedFiles[iterator];
		}
	}


	protected override GameObject RemoveItemExtension()
	{
		// We cannot delete files without deleting the actual file on disk.
		// To ensure that there are no stray items we have to update the dynamic
		// list after every item removal.
		return Items [0];
	}
	
	/// <summary>
	/// Does nothing when no toggle is on. The label text plus the folder and extension rebuild the
	/// full path of the file to delete.
	/// </summary>
	public void DeleteFile()
	{
		GameObject activeItem = ActiveItem ();
		
		if (activeItem == null)
		{
			return;
		}
		
		string fileName = activeItem.GetComponentInChildren<Text>().text;
		
		File.Delete (IOManager.Instance.ScenariosPath + Path.DirectorySeparatorChar + fileName + IOManager.fileEnding);
		
		ScanFiles ();
		SynchronizeToFiles ();
	}
}
