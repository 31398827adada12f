using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the "Editor" scene in code: the application object (LiquidSwarmApplication), the editor's
/// managers (IOManager, EditorOverseer), the event system and the five menu canvases, with the objects
/// the editor scripts look up by name and the item prefabs of their lists. Awake runs after Build returns.
/// </summary>
public static class EditorScene
{
    private const float ButtonWidth = 200;
    private const float ButtonHeight = 40;
    private const float RowHeight = 30;

    public static void Build()
    {
        // The application persists across scene loads on a root of its own; the editor's managers,
        // replaced with each load, wake next (IOManager, then EditorOverseer), before anything under
        // the canvases.
        new GameObject("LiquidSwarmApplication").AddComponent<LiquidSwarmApplication>();
        GameObject editorManagers = new GameObject("EditorManagers");
        editorManagers.AddComponent<IOManager>();
        EditorOverseer overseer = editorManagers.AddComponent<EditorOverseer>();

        GameObject eventSystem = new GameObject("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<UIJumpNavigation>();

        Canvas mainMenu = SceneKit.Canvas("MainMenu");
        Canvas swarmEditor = SceneKit.Canvas("SwarmEditor");
        Canvas relationEditor = SceneKit.Canvas("RelationEditor");
        Canvas settingsMenu = SceneKit.Canvas("SettingsMenu");
        Canvas helpAndAboutMenu = SceneKit.Canvas("HelpAndAboutMenu");

        FileExplorerList fileExplorerList = BuildMainMenu(mainMenu);
        InteractiveDynamicList swarmList = BuildSwarmEditor(swarmEditor);
        InteractiveDynamicList relationList = BuildRelationEditor(relationEditor);
        InteractiveDynamicList[] settingsLists = BuildSettingsMenu(settingsMenu);
        BuildHelpAndAboutMenu(helpAndAboutMenu);

        // The items the dynamic lists clone: kept under one inactive root, so they never wake, while
        // each item stays active itself so that its clones are.
        GameObject prefabs = SceneKit.UI("Prefabs", null, 0, 0, 1920, 1080);
        prefabs.SetActive(false);

        SceneKit.Set(fileExplorerList, "dynamicItem", FileItem(prefabs.transform));
        GameObject relationPairItem = RelationPairItem(prefabs.transform, relationList);
        SceneKit.Set(swarmList, "dynamicItem", SwarmItem(prefabs.transform, swarmList, relationPairItem));
        SceneKit.Set(relationList, "dynamicItem", RelationItem(prefabs.transform));
        GameObject optionItem = OptionItem(prefabs.transform);
        foreach (InteractiveDynamicList settingsList in settingsLists)
        {
            SceneKit.Set(settingsList, "dynamicItem", optionItem);
        }

        SceneKit.Set(overseer, "mainMenu", mainMenu);
        SceneKit.Set(overseer, "swarmEditor", swarmEditor);
        SceneKit.Set(overseer, "relationEditor", relationEditor);
        SceneKit.Set(overseer, "settingsMenu", settingsMenu);
        SceneKit.Set(overseer, "helpAndAboutMenu", helpAndAboutMenu);
        SceneKit.Set(overseer, "fileExplorerList", fileExplorerList);
        SceneKit.Set(overseer, "swarmDefinitionsList", swarmList);
        SceneKit.Set(overseer, "relationDefinitionsList", relationList);
    }

    // ~~~~~~~
    // Canvases
    // ~~~~~~~

    private static FileExplorerList BuildMainMenu(Canvas canvas)
    {
        Transform root = canvas.transform;
        canvas.gameObject.AddComponent<MainMenuManager>();

        string[] buttons = { "Button_Play", "Button_Create", "Button_Edit", "Button_Delete", "Button_Settings", "Button_HelpAndAbout", "Button_Exit" };
        for (int i = 0; i < buttons.Length; i++)
        {
            MakeButton(buttons[i], root, 60, 100 + i * (ButtonHeight + 10));
        }

        FileExplorerList fileList = MakeList<FileExplorerList>("FileList", root, 320, 100, 600, 500, UIList.UIListDirection.Vertical, 5);
        fileList.gameObject.AddComponent<ToggleGroup>();

        // Last child of the canvas, so the tooltips shown in it lie above everything else.
        GameObject tooltipDisplayPanel = SceneKit.UI("TooltipDisplayPanel", root, 0, 0, 1920, 1080);
        tooltipDisplayPanel.AddComponent<StretchToCanvas>();

        Transform playButton = root.Find("Button_Play");
        Text tooltipText = SceneKit.Text("Tooltip_Play", playButton, "Plays the selected scenario", 0, ButtonHeight + 5, 300, RowHeight);
        tooltipText.gameObject.SetActive(false);
        Tooltip tooltip = playButton.gameObject.AddComponent<Tooltip>();
        SceneKit.Set(tooltip, "tooltipDisplayPanel", tooltipDisplayPanel);
        SceneKit.Set(tooltip, "tooltipObject", tooltipText.gameObject);

        return fileList;
    }

    private static InteractiveDynamicList BuildSwarmEditor(Canvas canvas)
    {
        Transform root = canvas.transform;
        canvas.gameObject.AddComponent<SwarmEditorManager>();

        string[] buttons = { "Button_Add", "Button_Delete", "Button_EditRelations", "Button_Save", "Button_Cancel" };
        for (int i = 0; i < buttons.Length; i++)
        {
            MakeButton(buttons[i], root, 20 + i * (ButtonWidth + 20), 20);
        }

        RawScenarioDefinition.ScenarioDefinition defaults = new RawScenarioDefinition.ScenarioDefinition();
        // Far enough below the buttons that Shift+Tab goes back along the row before it climbs to them.
        Transform environmentPanel = SceneKit.UI("EnvironmentPanel", root, 20, 140, 1880, ButtonHeight).transform;
        // A unique group of its own (2), so that a swarm may bear the scenario's name.
        MakeField<UniqueInputField>("ScenarioName", environmentPanel, defaults.scenarioName, 0, 0, 400, ButtonHeight).UniqueGroup = 2;
        MakeDropdown("Scene", environmentPanel, 420, 0, 200, ButtonHeight, "Aquarium", "Terrain");

        NumberSlider simulationSpeed = SceneKit.UI<NumberSlider>("SimulationSpeed", environmentPanel, 640, 0, 290, ButtonHeight);
        Slider slider = SceneKit.UI<Slider>("Slider", simulationSpeed.transform, 0, 0, 200, ButtonHeight);
        SceneKit.Set(slider, "m_MinValue", 0.1f);
        SceneKit.Set(slider, "m_MaxValue", 10.0f);
        SceneKit.Set(slider, "m_Value", float.Parse(defaults.simulationSpeed, System.Globalization.CultureInfo.InvariantCulture));
        InputField speedField = MakeField<InputField>("InputField", simulationSpeed.transform, defaults.simulationSpeed, 210, 0, 80, ButtonHeight);
        SceneKit.Set(simulationSpeed, "slider", slider);
        SceneKit.Set(simulationSpeed, "inputField", speedField);
        // The persistent listeners a scene would hold.
        slider.onValueChanged.AddListener(value => simulationSpeed.OnSliderChanged());
        speedField.onEndEdit.AddListener(text => simulationSpeed.OnInputFieldChanged());

        // Well below the environment row, so that Tab goes along that row before it drops to the swarms.
        InteractiveDynamicList swarmList = MakeList<InteractiveDynamicList>("SwarmList", root, 20, 260, 1400, 800, UIList.UIListDirection.Vertical, 10);
        swarmList.gameObject.AddComponent<ToggleGroup>();
        return swarmList;
    }

    private static InteractiveDynamicList BuildRelationEditor(Canvas canvas)
    {
        Transform root = canvas.transform;
        canvas.gameObject.AddComponent<RelationEditorManager>();

        string[] buttons = { "Button_Add", "Button_Delete", "Button_BackToEditor" };
        for (int i = 0; i < buttons.Length; i++)
        {
            MakeButton(buttons[i], root, 20 + i * (ButtonWidth + 20), 20);
        }

        InteractiveDynamicList relationList = MakeList<InteractiveDynamicList>("RelationList", root, 20, 80, 1420, 900, UIList.UIListDirection.Vertical, 5);
        relationList.gameObject.AddComponent<ToggleGroup>();
        return relationList;
    }

    private static InteractiveDynamicList[] BuildSettingsMenu(Canvas canvas)
    {
        Transform root = canvas.transform;
        canvas.gameObject.AddComponent<SettingsMenuManager>();

        MakeButton("Button_Save", root, 20, 20);
        MakeButton("Button_BackToMainMenu", root, 240, 20);
        SceneKit.UI<Toggle>("Toggle_Fullscreen", root, 460, 20, ButtonHeight, ButtonHeight);

        InteractiveDynamicList[] lists = new InteractiveDynamicList[2];
        string[] panels = { "ResolutionPanel", "RefreshRatePanel" };
        for (int i = 0; i < panels.Length; i++)
        {
            Transform panel = SceneKit.UI(panels[i], root, 20 + i * 320, 80, 300, 400).transform;
            lists[i] = MakeList<InteractiveDynamicList>("ListContent", panel, 0, 0, 300, 400, UIList.UIListDirection.Vertical, 5);
            lists[i].gameObject.AddComponent<ToggleGroup>();
        }
        return lists;
    }

    private static void BuildHelpAndAboutMenu(Canvas canvas)
    {
        Transform root = canvas.transform;
        canvas.gameObject.AddComponent<HelpAndAboutMenuManager>();

        MakeButton("Button_BackToMainMenu", root, 20, 20);

        string[] lines =
        {
            "Liquid Swarm simulates swarms whose members attract and repel each other by their relations.",
            "Main menu: Play runs the selected scenario, Create starts a new one, Edit opens the selected one, Delete removes its file.",
            "Settings sets resolution, refresh rate and full screen; Exit quits.",
            "Editor: Add and Delete swarms, Edit Relations changes the relation functions, Save writes the scenario, Cancel drops the changes.",
            "In a simulation, keys 1-4 flip the gizmo groups: swarm members, influence lines, influence vectors, world boundaries.",
            "Space freezes and unfreezes time.",
            "Dragging with the left mouse button rotates the camera.",
            "Holding the right mouse button holds the attraction point under the cursor.",
            "The scroll wheel or + and - zoom.",
            "Escape returns to the editor.",
        };
        StaticList helpList = MakeList<StaticList>("HelpList", root, 20, 80, 1400, 600, UIList.UIListDirection.Vertical, 5);
        List<GameObject> staticItems = new List<GameObject>();
        for (int i = 0; i < lines.Length; i++)
        {
            staticItems.Add(SceneKit.Text("HelpLine" + (i + 1), helpList.transform, lines[i], 0, i * (RowHeight + 5), 1400, RowHeight).gameObject);
        }
        SceneKit.Set(helpList, "staticItems", staticItems);
    }

    // ~~~~~~~~~~~
    // Item prefabs
    // ~~~~~~~~~~~

    /// <summary>
    /// A file of the main menu's list: the Toggle and the Text of the name on one object, as the list
    /// names an item while it is inactive, when only the item's own components are found.
    /// </summary>
    private static GameObject FileItem(Transform prefabs)
    {
        GameObject item = SceneKit.UI("FileItem", prefabs, 0, 0, 600, RowHeight);
        item.AddComponent<Toggle>();
        item.AddComponent<Text>();
        return item;
    }

    /// <summary>
    /// A swarm: its fields in a row (their placeholders hold the defaults, which an empty field reads
    /// as), its relations to every swarm in a row below.
    /// </summary>
    private static GameObject SwarmItem(Transform prefabs, InteractiveDynamicList swarmList, GameObject relationPairItem)
    {
        RawScenarioDefinition.SwarmDefinition defaults = new RawScenarioDefinition.SwarmDefinition();
        List<string> colour = EditorUtility.ExtractNumbers(defaults.swarmColor);

        GameObject item = SceneKit.UI("SwarmItem", prefabs, 0, 0, 1400, 2 * RowHeight);
        item.AddComponent<Toggle>();
        Transform row = item.transform;

        float x = 10;
        UniqueInputField swarmName = MakeField<UniqueInputField>("SwarmName", row, defaults.swarmName, x, 0, 160, RowHeight);
        x += 170;
        x = NextField("SwarmColorR", row, colour[0], x, 50);
        x = NextField("SwarmColorG", row, colour[1], x, 50);
        x = NextField("SwarmColorB", row, colour[2], x, 50);
        x = NextField("PopulationSize", row, defaults.populationSize, x, 80);
        x = NextField("MinimalVelocity", row, defaults.minimalVelocity, x, 90);
        x = NextField("MaximalVelocity", row, defaults.maximalVelocity, x, 90);
        x = NextField("MaximalAngularVelocity", row, defaults.maximalAngularVelocity, x, 110);
        x = NextField("Inertia", row, defaults.inertia, x, 70);
        Toggle enable3DMovement = SceneKit.UI<Toggle>("Enable3DMovement", row, x, 0, RowHeight, RowHeight);
        enable3DMovement.isOn = defaults.enable3DMovement == "True";
        x += RowHeight + 10;
        x = NextField("ViewRange", row, defaults.viewRange, x, 90);
        x = NextField("MentalCapacity", row, defaults.mentalCapacity, x, 70);
        x = NextField("RandomizationStrength", row, defaults.randomizationStrength, x, 90);
        NextField("RandomizationSpread", row, defaults.randomizationSpread, x, 90);

        CrossReferenceList relations = MakeList<CrossReferenceList>("Panel_Relations", row, 10, RowHeight, 1380, RowHeight, UIList.UIListDirection.Horizontal, 10);
        SceneKit.Set(relations, "drivingList", swarmList);
        SceneKit.Set(relations, "selfIdentity", swarmName);
        SceneKit.Set(relations, "referenceSelf", true);
        SceneKit.Set(relations, "nameOfDriverField", "SwarmName");
        SceneKit.Set(relations, "nameOfReferenceText", "ReferenceName");
        SceneKit.Set(relations, "dynamicItem", relationPairItem);
        return item;
    }

    /// <summary>
    /// One relation of a swarm: the name of the other swarm (a direct child, as the list finds it
    /// with Transform.Find) and the relation chosen from the relation list.
    /// </summary>
    private static GameObject RelationPairItem(Transform prefabs, InteractiveDynamicList relationList)
    {
        GameObject item = SceneKit.UI("RelationPair", prefabs, 0, 0, 300, RowHeight);
        SceneKit.Text("ReferenceName", item.transform, string.Empty, 0, 0, 140, RowHeight);
        Dropdown relation = MakeDropdown("Relation", item.transform, 150, 0, 150, RowHeight);
        DropdownDriver driver = relation.gameObject.AddComponent<DropdownDriver>();
        SceneKit.Set(driver, "drivingList", relationList);
        SceneKit.Set(driver, "nameOfReferenceHolder", "RelationName");
        return item;
    }

    /// <summary>A relation: its name, unique among the relations (group 1), and its two functions.</summary>
    private static GameObject RelationItem(Transform prefabs)
    {
        RawScenarioDefinition.RelationDefinition defaults = new RawScenarioDefinition.RelationDefinition();

        GameObject item = SceneKit.UI("RelationItem", prefabs, 0, 0, 1420, RowHeight);
        item.AddComponent<Toggle>();
        UniqueInputField relationName = MakeField<UniqueInputField>("RelationName", item.transform, defaults.relationName, 10, 0, 200, RowHeight);
        relationName.UniqueGroup = 1;
        MakeField<InputField>("AttractionFunction", item.transform, defaults.attractionFunction, 220, 0, 590, RowHeight);
        MakeField<InputField>("RepulsionFunction", item.transform, defaults.repulsionFunction, 820, 0, 590, RowHeight);
        return item;
    }

    /// <summary>A resolution or refresh rate option: a Toggle with its label in a child named Text.</summary>
    private static GameObject OptionItem(Transform prefabs)
    {
        GameObject item = SceneKit.UI("OptionItem", prefabs, 0, 0, 300, RowHeight);
        item.AddComponent<Toggle>();
        SceneKit.Text("Text", item.transform, string.Empty, 0, 0, 300, RowHeight);
        return item;
    }

    // ~~~~~~
    // Helpers
    // ~~~~~~

    private static Button MakeButton(string name, Transform parent, float x, float y)
    {
        return SceneKit.UI<Button>(name, parent, x, y, ButtonWidth, ButtonHeight);
    }

    /// <summary>An input field with its placeholder, a child Text named Placeholder.</summary>
    private static T MakeField<T>(string name, Transform parent, string placeholder, float x, float y, float width, float height) where T : InputField
    {
        T field = SceneKit.UI<T>(name, parent, x, y, width, height);
        field.placeholder = SceneKit.Text("Placeholder", field.transform, placeholder, 0, 0, width, height);
        return field;
    }

    /// <summary>An input field in a row of the swarm item; returns where the next one goes.</summary>
    private static float NextField(string name, Transform row, string placeholder, float x, float width)
    {
        MakeField<InputField>(name, row, placeholder, x, 0, width, RowHeight);
        return x + width + 10;
    }

    /// <summary>A dropdown with its caption, a child Text named Label.</summary>
    private static Dropdown MakeDropdown(string name, Transform parent, float x, float y, float width, float height, params string[] options)
    {
        Dropdown dropdown = SceneKit.UI<Dropdown>(name, parent, x, y, width, height);
        dropdown.captionText = SceneKit.Text("Label", dropdown.transform, string.Empty, 0, 0, width, height);
        dropdown.options = options.Select(option => new Dropdown.OptionData(option)).ToList();
        dropdown.RefreshShownValue();
        return dropdown;
    }

    /// <summary>A list stacking its items from its top left corner, never smaller than laid out here.</summary>
    private static T MakeList<T>(string name, Transform parent, float x, float y, float width, float height, UIList.UIListDirection direction, float spacing) where T : UIList
    {
        T list = SceneKit.UI<T>(name, parent, x, y, width, height);
        SceneKit.Set(list, "listDirection", direction);
        SceneKit.Set(list, "spaceBetweenItems", spacing);
        SceneKit.Set(list, "keepMinimalContainerSize", true);
        return list;
    }
}
