/*
 * Owns the editor's five menu canvases and the scenario being edited. It registers itself as the
 * static Instance that other components reach it through. At start it settles which menus are
 * shown, and it switches between them afterwards. Returning to the main menu reloads the scene, so
 * every menu and the WorkingScenario start over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;

public class EditorOverseer : MonoBehaviour
{
	public static EditorOverseer Instance { get; private set; }


	public Canvas mainMenu;
	public Canvas swarmEditor;
	public Canvas relationEditor;
	public Canvas settingsMenu;
	public Canvas helpAndAboutMenu;
	
	public FileExplorerList fileExplorerList;
	public InteractiveDynamicList swarmDefinitionsList;
	public InteractiveDynamicList relationDefinitionsList;
	
	public RawScenarioDefinition.ScenarioDefinition WorkingScenario { get; private set; }

	private void Awake()
	{
		if (Instance != null)
		{
			Debug.Log ("EditorOverseer: More than one EditorOverseer in use! Replacing former instance!");
		}
		
		Instance = this;
		
		StartCoroutine(InitializeMenus());
		WorkingScenario = new RawScenarioDefinition.ScenarioDefinition ();
	}
	
	/// <summary>
	/// For the first frame every menu GameObject is active while only the main canvas renders.
	/// After one frame, every canvas is enabled and every GameObject except the main menu's is
	/// deactivated.
	/// </summary>
	private IEnumerator InitializeMenus()
	{
		// Hide all menus as to no fault the "Find" methods' search for Canvas components.
		mainMenu.enabled = true;
		swarmEditor.enabled = false;
		relationEditor.enabled = false;
		settingsMenu.enabled = false;
		helpAndAboutMenu.enabled = false;
		
		mainMenu.gameObject.SetActive(true);
		swarmEditor.gameObject.SetActive(true);
		relationEditor.gameObject.SetActive(true);
		settingsMenu.gameObject.SetActive(true);
		helpAndAboutMenu.gameObject.SetActive(true);
		
		// Yielding 0 waits one frame, so components on each menu get a frame while active before
		// being hidden.
		yield return 0;
		
		mainMenu.enabled = true;
		swarmEditor.enabled = true;
		relationEditor.enabled = true;
		settingsMenu.enabled = true;
		helpAndAboutMenu.enabled = true;
		
		mainMenu.gameObject.SetActive(true);
		swarmEditor.gameObject.SetActive(false);
		relationEditor.gameObject.SetActive(false);
		settingsMenu.gameObject.SetActive(false);
		helpAndAboutMenu.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Picking the main menu reloads the active scene instead of toggling objects, which resets all
	/// editor state. Any other canvas is shown alone: every menu except the target is deactivated,
	/// then the target is activated.
	/// </summary>
	public void SwitchToCanvas(Canvas canvas)
	{
		if (canvas == mainMenu)
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			return;
		}
		
		if (canvas != mainMenu)
		{
			mainMenu.gameObject.SetActive(false);
		}
		if (canvas != swarmEditor)
		{
			swarmEditor.gameObject.SetActive(false);
		}
		if (canvas != relationEditor)
		{
			relationEditor.gameObject.SetActive(false);
		}
		if (canvas != settingsMenu)
		{
			settingsMenu.gameObject.SetActive(false);
		}
		if (canvas != helpAndAboutMenu)
		{
			helpAndAboutMenu.gameObject.SetActive(false);
		}
		
		canvas.gameObject.SetActive(true);
	}
}
