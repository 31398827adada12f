/*
 * Wires the swarm editor's buttons: add and delete act on EditorOverseer's swarm definitions list,
 * Edit Relations opens the relation editor canvas, and Save or Cancel return to the main menu.
 * Unassigned buttons are found among the children by name before the listeners are added in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwarmEditorManager : MonoBehaviour 
{
    [SerializeField] private Button addSwarmButton;
    [SerializeField] private Button deleteSwarmButton;
    [SerializeField] private Button editRelationsButton;
    [SerializeField] private Button saveButton;
    [SerializeField] private Button cancelButton;

    private void Start() 
    {
        if (addSwarmButton == null) { addSwarmButton = EditorUtility.FindInChildren(gameObject, "Button_Add").GetComponent<Button>(); }
        if (deleteSwarmButton == null) { deleteSwarmButton = EditorUtility.FindInChildren(gameObject, "Button_Delete").GetComponent<Button>(); }
        if (editRelationsButton == null) { editRelationsButton = EditorUtility.FindInChildren(gameObject, "Button_EditRelations").GetComponent<Button>(); }
        if (saveButton == null) { saveButton = EditorUtility.FindInChildren(gameObject, "Button_Save").GetComponent<Button>(); }
        if (cancelButton == null) { cancelButton = EditorUtility.FindInChildren(gameObject, "Button_Cancel").GetComponent<Button>(); }

        addSwarmButton.onClick.AddListener(EditorOverseer.Instance.swarmDefinitionsList.AddItem);
        deleteSwarmButton.onClick.AddListener(EditorOverseer.Instance.swarmDefinitionsList.RemoveItem);
        editRelationsButton.onClick.AddListener(OnEditRelations);
        saveButton.onClick.AddListener(OnSave);
        cancelButton.onClick.AddListener(OnCancel);
    }

    private void OnEditRelations() 
    {
        EditorOverseer.Instance.SwitchToCanvas(EditorOverseer.Instance.relationEditor);
    }

    private void OnSave() 
    {
        // Editor contents are copied into the scenario before it is written, so the file receives
        // the current edits; Cancel skips both steps and leaves the file untouched.
        IOManager.Instance.UpdateScenarioWithEditor();
        IOManager.Instance.WriteScenarioToFile();
        EditorOverseer.Instance.SwitchToCanvas(EditorOverseer.Instance.mainMenu);
    }

    private void OnCancel() 
    {
        EditorOverseer.Instance.SwitchToCanvas(EditorOverseer.Instance.mainMenu);
    }
}
