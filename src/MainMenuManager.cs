/*
 * Connects the main menu's seven buttons to scenario actions and canvas switches. Awake resolves
 * each unassigned button by searching the children for a fixed name, then registers one click
 * handler per button. Play and Edit both take the scenario file named by the label of the item
 * selected in the file explorer list and read it through IOManager. Play then hands
 * EditorOverseer's working scenario to the application, and Edit loads the scenario into the
 * editor. Create opens the swarm editor on the working scenario with default relations.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour 
{
    [SerializeField] private Button playButton;
    [SerializeField] private Button createButton;
    [SerializeField] private Button editButton;
    [SerializeField] private Button deleteButton;
    [SerializeField] private Button settingsButton;
    [SerializeField] private Button helpAndAboutButton;
    [SerializeField] private Button exitButton;

    private void Awake() 
    {
        // An inspector assignment wins; the search by child name is only a fallback, and the
        // object it finds must carry a Button component.
        if (playButton == null) { playButton = EditorUtility.FindInChildren(gameObject, "Button_Play").GetComponent<Button>(); }
        if (createButton == null) { createButton = EditorUtility.FindInChildren(gameObject, "Button_Create").GetComponent<Button>(); }
        if (editButton == null) { editButton = EditorUtility.FindInChildren(gameObject, "Button_Edit").GetComponent<Button>(); }
        if (deleteButton == null) { deleteButton = EditorUtility.FindInChildren(gameObject, "Button_Delete").GetComponent<Button>(); }
        if (settingsButton == null) { settingsButton = EditorUtility.FindInChildren(gameObject, "Button_Settings").GetComponent<Button>(); }
        if (helpAndAboutButton == null) { helpAndAboutButton = EditorUtility.FindInChildren(gameObject, "Button_HelpAndAbout").GetComponent<Button>(); }
        if (exitButton == null) { exitButton = EditorUtility.FindInChildren(gameObject, "Button_Exit").GetComponent<Button>(); }

        playButton.onClick.AddListener(OnPlay);
        createButton.onClick.AddListener(OnCreate);
        editButton.onClick.AddListener(OnEdit);
        deleteButton.onClick.AddListener(OnDelete);
        settingsButton.onClick.AddListener(OnSettings);
        helpAndAboutButton.onClick.AddListener(OnHelpAndAbout);
        exitButton.onClick.AddListener(OnExit);
    }

    private void OnPlay() 
    {
        // With nothing selected in the file list the click is ignored.
        GameObject selected = EditorOverseer.Instance.fileExplorerList.ActiveItem();
        if (selected == null) { return; }

        // The filename is the text of the first Text component under the selected item.
        string filename = selected.GetComponentInChildren<Text>().text;
        IOManager.Instance.ReadScenarioFromFile(filename);
        LiquidSwarmApplication.Instance.PlayScenario(EditorOverseer.Instance.WorkingScenario);
    }

    private void OnCreate() 
    {
        // The canvas switches first; default relations are then created on the working scenario
        // before EditorWriter receives that scenario and loads its relations.
        EditorOverseer.Instance.SwitchToCanvas(EditorOverseer.Instance.swarmEditor);
        EditorOverseer.Instance.WorkingScenario.CreateDefaultRelations();
        EditorWriter.SetWorkingScenario(EditorOverseer.Instance.WorkingScenario);
        EditorWriter.LoadRelations();
    }

    private void OnEdit() 
    {
        GameObject selected = EditorOverseer.Instance.fileExplorerList.ActiveItem();
        if (selected == null) { return; }

        string filename = selected.GetComponentInChildren<Text>().text;
        // The file is read before LoadScenarioToEditor runs, and the canvas switch comes last.
        IOManager.Instance.ReadScenarioFromFile(filename);
        IOManager.Instance.LoadScenarioToEditor();
        EditorOverseer.Instance.SwitchToCanvas(EditorOverseer.Instance.swarmEditor);
    }

    private void OnDelete() 
    {
        EditorOverseer.Instance.fileExplorerList.DeleteFile();
    }

    private void OnSettings() 
    {
        EditorOverseer.Instance.SwitchToCanvas(EditorOverseer.Instance.settingsMenu);
    }

    private void OnHelpAndAbout() 
    {
        EditorOverseer.Instance.SwitchToCanvas(EditorOverseer.Instance.helpAndAboutMenu);
    }

    private void OnExit() 
    {
        Application.Quit();
    }
}
