/*
 * Wires the relation editor's buttons: add and delete go straight to the relation definitions list
 * held by EditorOverseer, and the back button returns to the swarm editor canvas. Any unassigned
 * button is looked up among the children by name in Start, before its listener is added.
 */
using UnityEngine;
using UnityEngine.UI;

public class RelationEditorManager : MonoBehaviour 
{
    [SerializeField] private Button addRelationButton;
    [SerializeField] private Button deleteRelationButton;
    [SerializeField] private Button backToEditorButton;

    private void Start() 
    {
        if (addRelationButton == null) { addRelationButton = EditorUtility.FindInChildren(gameObject, "Button_Add").GetComponent<Button>(); }
        if (deleteRelationButton == null) { deleteRelationButton = EditorUtility.FindInChildren(gameObject, "Button_Delete").GetComponent<Button>(); }
        if (backToEditorButton == null) { backToEditorButton = EditorUtility.FindInChildren(gameObject, "Button_BackToEditor").GetComponent<Button>(); }

        addRelationButton.onClick.AddListener(EditorOverseer.Instance.relationDefinitionsList.AddItem);
        deleteRelationButton.onClick.AddListener(EditorOverseer.Instance.relationDefinitionsList.RemoveItem);
        backToEditorButton.onClick.AddListener(OnBackToEditor);
    }

    private void OnBackToEditor() 
    {
        EditorOverseer.Instance.SwitchToCanvas(EditorOverseer.Instance.swarmEditor);
    }
}
