/*
 * Holds the scenario file settings and runs the steps that move a scenario between the editor UI,
 * the shared WorkingScenario and files on disk. Each public method hands WorkingScenario to a
 * static helper (EditorWriter, EditorReader, FileWriter or FileReader) and calls its stages in a
 * set order. The instance is reached through the static Instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.IO;

public class IOManager : MonoBehaviour
{
	#region STATICS
	/// <summary>
	/// The header markers wrap section titles on their own line, for example "-- Environment --".
	/// </summary>
	public static readonly string openHeader = "-- ";
	public static readonly string closeHeader = " --";
	public static readonly string fileEnding = ".lss";
	#endregion
	
	public static IOManager Instance { get; private set; }
	public string ScenariosPath { get; private set; }
	
	private void Awake()
	{
		if (Instance != null)
		{
			Debug.Log("IOManager: More than one IO manager in use! Replacing former instance!");
		}
		
		Instance = this;
		
		// Application.persistentDataPath is a per-user writable folder. The separator replacement
		// keeps the path in one style for the platform, and the folder is created on first run.
		ScenariosPath = Application.persistentDataPath + "/Scenarios";
		ScenariosPath = ScenariosPath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
		
		if (Directory.Exists(ScenariosPath) == false)
		{
			Directory.CreateDirectory(ScenariosPath);
		}
	}
	
	
	
	public void LoadScenarioToEditor()
	{
		EditorWriter.SetWorkingScenario(EditorOverseer.Instance.WorkingScenario);
		
		EditorWriter.LoadEnvironment();
		EditorWriter.LoadRelations();
		EditorWriter.LoadSwarms(); // Swarms are incomplete if loaded before relations.
	}

	/// <summary>
	/// Copies the current editor UI contents back into WorkingScenario, reading environment, swarms
	/// and relations in that order.
	/// </summary>
	public void UpdateScenarioWithEditor()
	{
		EditorReader.SetWorkingScenario(EditorOverseer.Instance.WorkingScenario);
		
		EditorReader.ReadEnvironment();
		EditorReader.ReadSwarms();
		EditorReader.ReadRelations();
	}

	/// <summary>
	/// The file name comes from the ScenarioName input field inside the swarm editor's
	/// EnvironmentPanel, and an existing file of that name is overwritten.
	/// </summary>
	public void WriteScenarioToFile()
	{
		GameObject environmentPanel = EditorUtility.FindInChildren (EditorOverseer.Instance.swarmEditor.gameObject, "EnvironmentPanel");
		string scenarioName = EditorUtility.ExtractValue (environmentPanel, "ScenarioName", EditorUtility.Type.InputField);
		
		string fullpath = ScenariosPath + "/" + scenarioName + fileEnding;
		
		FileWriter.NewLineBuffer (EditorOverseer.Instance.WorkingScenario);
		
		FileWriter.CreateEnvironmentLines ();
		FileWriter.CreateSwarmDefinitionLines ();
		FileWriter.CreateRelationDefinitionLines ();
		
		FileWriter.WriteLineBufferToFile (fullpath);
	}

	public void ReadScenarioFromFile(string scenarioName)
	{
		string fullpath = ScenariosPath + "/" + scenarioName + fileEnding;
		
		FileReader.PrepareToReadFromFile (EditorOverseer.Instance.WorkingScenario, fullpath);
		
		FileReader.ParseEnvironmentLines();
		FileReader.ParseSwarmDefinitionLines();
		FileReader.ParseRelationDefinitionLines();
	}
	
}
