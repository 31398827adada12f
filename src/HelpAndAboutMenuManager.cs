/*
 * Wires the help-and-about menu's back button to return to the main menu through EditorOverseer.
 */
using UnityEngine;
using UnityEngine.UI;


public class HelpAndAboutMenuManager : MonoBehaviour
{
    #region EDITOR_INTERFACE
    [SerializeField]
    private Button backToMainMenuButton;
    #endregion
    #region IMPLEMENTATION_METHODS
    private void Awake()
    {
        if (backToMainMenuButton == null)
        {
            // Falls back to a child named "Button_BackToMainMenu" when no button was assigned in
            // the Inspector.
            backToMainMenuButton = EditorUtility.FindInChildren(gameObject, "Button_BackToMainMenu").GetComponent<Button>();
        }

        backToMainMenuButton.onClick.AddListener(OnBackToMainMenu);
    }

    void OnBackToMainMenu()
    {
        EditorOverseer.Instance.SwitchToCanvas(EditorOverseer.Instance.mainMenu);
    }
    #endregion
}
