/*
 * Exercises the main menu, the swarm and relation editors, and the settings and help screens with
 * scripted clicks, typing and frames. It checks the text dump of the screen, the scenario files
 * written to the scenarios folder, and laid-out screen rectangles. Helpers find active components
 * in hierarchy order, convert rectangles to screen space, count substrings and list the folder in
 * sorted order. Reef must survive a load and an unchanged save byte for byte. DefaultRelations is
 * the option list shown by a new scenario's relation dropdowns.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Editor scene's jobs (issue 7), each run through the program as the example joins it.
/// </summary>
public class EditorTests : Harness
{
    /// <summary>A scenario as the editor saves it: two swarms, each related to both, and two relations.</summary>
    internal const string Reef = @"-- Environment --

Scenario Name: Reef
Scene: Terrain
Simulation Speed: 2.5
Seconds To Simulation Start: 1
Enable Load Balancer: False
Max Member Calculations Per Cycle: 50
Active Gizmo Groups: 1, 2


-- Swarm --

Swarm Name: Fish
Swarm Color: (1, 0.5, 0)
Population Size: 12
Spawn Position: (0.0, 0.0, 0.0)
Spawn Radius: 20.0

Minimal Velocity: 1
Maximal Velocity: 8
Maximal Angular Velocity: 180
Inertia: 0.2
Enable 3D Movement: False

View Range: 50
Mental Capacity: 3
Priority Selection: Influence

Randomization Strength: 0.2
Randomization Spread: 0.5
Relation: Fish, Calm
Relation: Shark, Afraid



-- Swarm --

Swarm Name: Shark
Swarm Color: (0, 0, 1)
Population Size: 3
Spawn Position: (0.0, 0.0, 0.0)
Spawn Radius: 20.0

Minimal Velocity: 0
Maximal Velocity: 5
Maximal Angular Velocity: 200
Inertia: 0.3
Enable 3D Movement: True

View Range: 100
Mental Capacity: 4
Priority Selection: Influence

Randomization Strength: 0.1
Randomization Spread: 1
Relation: Fish, Calm
Relation: Shark, Calm


-- Relations --

Relation Definition: Calm
(0, 0)
(0, 0)

Relation Definition: Afraid
(0, 0)
(1, 4), (10, 0)
";

    /// <summary>
    /// The eight relation names a new scenario starts with, in the braces form the dump uses for a
    /// dropdown's options. It is trimmed of braces and split on ", " when the names are needed one
    /// by one.
    /// </summary>
    private const string DefaultRelations = "{Ignorance, Social, Antisocial, Dislike, Frightened, Aggression, Obstacle, Irresistable Desire}";

    /// <summary>The nth active component of type T on an object of that name, in hierarchy order.</summary>
    private static T Get<T>(string name, int nth = 1)
    {
        // nth counts from 1 and inactive objects are skipped. ElementAt throws when there are
        // fewer matches, so a missing element fails the test at the lookup.
        return Player.HierarchyOrder().Where(o => o.name == name && o.activeInHierarchy)
            .Select(o => o.GetComponent<T>()).Where(c => c != null).ElementAt(nth - 1);
    }

    private static Rect ScreenRect(Component component)
    {
        return Player.ScreenRect((RectTransform)component.transform);
    }

    private static int Count(string text, string part)
    {
        // Split leaves one more piece than there are non-overlapping matches: "a-b-a" split on "a"
        // gives three pieces, so the count is 2.
        return text.Split(part).Length - 1;
    }

    private string[] Files()
    {
        // Only names, sorted, because Directory.GetFiles promises no order and the tests compare
        // against fixed arrays.
        return Directory.GetFiles(ScenariosFolder).Select(Path.GetFileName).OrderBy(f => f).ToArray();
    }

    [Fact]
    public void FilesAreListedAsTheFolderChangesAndDeleteRemovesTheSelectedOne()
    {
        WriteScenario("Alpha", Reef);
        WriteScenario("Beta", Reef);
        // A file without the .lss extension must not appear in the list.
        File.WriteAllText(Path.Combine(ScenariosFolder, "notes.txt"), "not a scenario");
        string menu = Do("frames 2", "screen");
        Assert.Contains("FileItem(Clone): \"Alpha\" (off)", menu);
        Assert.Contains("FileItem(Clone): \"Beta\" (off)", menu);
        Assert.DoesNotContain("notes", menu);

        // With none selected, Play, Edit and Delete do nothing.
        Assert.Contains("== MainMenu", Do("click Button_Play", "click Button_Edit", "click Button_Delete", "frames 2", "screen"));
        // None of the three buttons touched any file, since nothing was selected.
        Assert.Equal(new[] { "Alpha.lss", "Beta.lss", "notes.txt" }, Files());

        WriteScenario("Gamma", Reef);
        File.Delete(Path.Combine(ScenariosFolder, "Beta.lss"));
        // The list follows files added and removed behind its back within two frames.
        menu = Do("frames 2", "screen");
        Assert.Contains("\"Gamma\"", menu);
        Assert.DoesNotContain("\"Beta\"", menu);

        menu = Do("click Alpha", "click Button_Delete", "frames 2", "screen");
        // Delete removes only the selected scenario and leaves the unrelated text file.
        Assert.Equal(new[] { "Gamma.lss", "notes.txt" }, Files());
        Assert.DoesNotContain("\"Alpha\"", menu);
        Assert.Contains("\"Gamma\"", menu);
    }

    [Fact]
    public void CreateOpensTheSwarmEditorWithTheEightDefaultRelations()
    {
        string editor = Do("click Button_Create", "frames 1", "screen");
        Assert.Contains("== SwarmEditor", editor);
        // Brackets mark a placeholder, the generated name an empty field shows.
        Assert.Contains("ScenarioName: [New Scenario_1]", editor);

        string relations = Do("click Button_EditRelations", "frames 1", "screen");
        string[] names = DefaultRelations.Trim('{', '}').Split(", ");
        // The relation editor lists the default names in the same order as DefaultRelations.
        Assert.Equal(names.Select(name => "RelationName: " + name), relations.Split('\n').Select(line => line.Trim()).Where(line => line.StartsWith("RelationName:")));
        Assert.Contains("RepulsionFunction: (1, 4), (5, 2), (10, 1), (20, 0.2), (30, 0)", relations);
    }

    [Fact]
    public void SwarmNamesStayUniqueAndEveryItemHasARelationRowPerSwarm()
    {
        string editor = Do("click Button_Create", "click Button_Add", "click Button_Add", "frames 2",
            "type SwarmName Fish", "type SwarmName#2 Fish", "frames 2", "screen");
        // The second swarm's Fish becomes Fish_2 because the first swarm already holds the name.
        Assert.Contains("SwarmName: Fish_2", editor);
        // Both swarms have a row referring to Fish_2, and all four rows (two swarms times two)
        // start at Ignorance.
        Assert.Equal(2, Count(editor, "ReferenceName: \"Fish_2\""));
        Assert.Equal(4, Count(editor, "Relation: <Ignorance> of " + DefaultRelations));

        // A rename is followed by the rows (the scenario's name is no swarm's); an emptied field
        // renames its placeholder instead.
        editor = Do("type ScenarioName Shark", "type SwarmName#2 Shark", "frames 2", "type SwarmName ", "frames 2", "screen");
        Assert.Contains("SwarmName: [New Swarm_1]", editor);
        Assert.Equal(2, Count(editor, "ReferenceName: \"New Swarm_1\""));
        Assert.Equal(2, Count(editor, "ReferenceName: \"Shark\""));
        Assert.DoesNotContain("Fish", editor);

        // Deleting the first, selected swarm leaves one item, whose rows now name only Shark.
        editor = Do("click SwarmItem(Clone)", "click Button_Delete", "frames 2", "screen");
        Assert.Equal(1, Count(editor, "SwarmItem(Clone)"));
        Assert.Equal(new[] { "Shark" }, EditorOverseer.Instance.swarmDefinitionsList.Items.Single()
            .GetComponentInChildren<CrossReferenceList>().Items.Select(row => row.GetComponentInChildren<Text>().text));
    }

    [Fact]
    public void RelationsAreAddedAndDeletedWithUniqueNamesAndTheDropdownsFollow()
    {
        // Swarm and relation names are kept unique apart: a swarm may bear a relation's name.
        Do("click Button_Create", "click Button_Add", "frames 2", "type SwarmName Social", "click Button_EditRelations", "click Button_Add", "frames 2");
        // RelationName#9 is the new relation after the eight defaults. Typing Social there gives
        // Social_2, because a default holds Social. Clicking the first item and deleting it
        // removes Ignorance.
        string relations = Do("type RelationName#9 Social", "click RelationItem(Clone)", "click Button_Delete", "frames 2", "screen");
        Assert.Contains("== RelationEditor", relations);
        Assert.Contains("RelationName: Social_2", relations);
        Assert.DoesNotContain("Ignorance", relations);

        string editor = Do("click Button_BackToEditor", "frames 1", "screen");
        Assert.Contains("== SwarmEditor", editor);
        Assert.Contains("SwarmName: Social\n", editor);
        // The dropdown follows the edits: Ignorance is gone and Social_2 is appended. The row that
        // held the deleted relation now shows Social, the first remaining option.
        Assert.Contains("Relation: <Social> of {Social, Antisocial, Dislike, Frightened, Aggression, Obstacle, Irresistable Desire, Social_2}", editor);
    }

    [Fact]
    public void SaveWritesTheScenarioFileAndCancelWritesNothing()
    {
        Assert.Contains("== MainMenu", Do("click Button_Create", "type ScenarioName Lost", "click Button_Cancel", "frames 2", "screen"));
        // Cancel returns to the menu with the folder still empty.
        Assert.Empty(Files());

        Do("click Button_Create", "click Button_Add", "click Button_Add", "frames 2", "type ScenarioName Reef", "choose Scene Terrain",
            "type SwarmName Fish", "type SwarmName#2 Shark", "type PopulationSize 12", "type SwarmColorG 0.5", "frames 1", "choose Relation#2 Frightened");
        string menu = Do("click Button_Save", "frames 2", "screen");
        Assert.Contains("== MainMenu", menu);
        Assert.Contains("FileItem(Clone): \"Reef\" (off)", menu);

        string file = File.ReadAllText(Path.Combine(ScenariosFolder, "Reef.lss"));
        // Only the green component was typed, so the colour keeps 1.0 for the other two. The
        // untouched speed prints as 1.
        Assert.StartsWith("-- Environment --\n\nScenario Name: Reef\nScene: Terrain\nSimulation Speed: 1\n", file);
        Assert.Contains("\n\n\n-- Swarm --\n\nSwarm Name: Fish\nSwarm Color: (1.0, 0.5, 1.0)\nPopulation Size: 12\n", file);
        Assert.Contains("Randomization Spread: 1.0\nRelation: Fish, Ignorance\nRelation: Shark, Frightened\n\n\n\n-- Swarm --\n\nSwarm Name: Shark\n", file);
        Assert.Contains("Relation: Shark, Ignorance\n\n\n-- Relations --\n\nRelation Definition: Ignorance\n(0, 0)\n(0, 0)\n\nRelation Definition: Social\n", file);
        // The file ends with the last default relation, so all eight definitions are written, even
        // though only Ignorance and Frightened are used.
        Assert.EndsWith("Relation Definition: Irresistable Desire\n(5, 0), (15, 4), (40, 2), (200, 0)\n(0, 0)\n", file);
        Assert.Equal(8, Count(file, "Relation Definition: "));
    }

    [Fact]
    public void EditLoadsTheSelectedFileAndSavingItUnchangedWritesItAgain()
    {
        WriteScenario("Reef", Reef);
        string editor = Do("frames 2", "click Reef", "click Button_Edit", "frames 2", "screen");
        Assert.Contains("== SwarmEditor", editor);
        Assert.Contains("ScenarioName: Reef", editor);
        Assert.Contains("Scene: <Terrain>", editor);
        Assert.Contains("InputField: 2.5", editor);
        Assert.Contains("SwarmName: Shark", editor);
        Assert.Contains("PopulationSize: 12", editor);
        Assert.Contains("Relation: <Afraid> of {Calm, Afraid}", editor);

        // Deleting the file first shows that Save writes it afresh.
        File.Delete(Path.Combine(ScenariosFolder, "Reef.lss"));
        Do("click Button_Save", "frames 2");
        // Equal to Reef, so every blank line, number format and order survives a load and a save.
        Assert.Equal(Reef, File.ReadAllText(Path.Combine(ScenariosFolder, "Reef.lss")));
    }

    [Fact]
    public async Task ARelationListedTwiceInTheFileLeavesOneRowPerSwarm()
    {
        // Fish gets a second row toward Fish after its first two. The run is bounded so that a
        // hang while loading fails the test instead of blocking it.
        WriteScenario("Reef", Reef.Replace("Relation: Shark, Afraid\n", "Relation: Shark, Afraid\nRelation: Fish, Afraid\n"));
        Task editing = Task.Run(() => Do("frames 2", "click Reef", "click Button_Edit", "frames 2"));
        // WhenAny returns whichever task ends first, so Same holds only if editing finished before
        // the ten-second delay.
        Assert.Same(editing, await Task.WhenAny(editing, Task.Delay(10000)));

        CrossReferenceList fish = EditorOverseer.Instance.swarmDefinitionsList.Items[0].GetComponentInChildren<CrossReferenceList>();
        // The duplicate adds no row: Fish keeps one row per swarm, and the first listing, Calm,
        // wins.
        Assert.Equal(new[] { "Fish", "Shark" }, fish.Items.Select(row => row.GetComponentInChildren<Text>().text));
        Assert.Equal(new[] { "Calm", "Afraid" }, fish.Items.Select(row => EditorUtility.ExtractValue(row, "Relation", EditorUtility.Type.Dropdown)));
    }

    [Fact]
    public void FilledListItemsLeaveRoomForBothOffsets()
    {
        WriteScenario("Alpha", Reef);
        FileExplorerList files = Object.FindObjectOfType<FileExplorerList>();
        // Filling and both offsets are set on the list before the two frames in which it lays out
        // its items.
        SceneKit.Set(files, "expandItemsToFillContainer", true);
        SceneKit.Set(files, "offsetToContainerTopLeft", new Vector2(10, 0));
        SceneKit.Set(files, "offsetToContainerBottomRight", new Vector2(-10, 0));

        Do("frames 2");
        Rect list = ScreenRect(files);
        Do("frames 5");
        Assert.Equal(list, ScreenRect(files));
        // The list itself stays put over further frames. The item is inset 10 pixels at each side,
        // so it is 20 narrower, and it is 30 tall. Its lower edge, measured from the bottom, lies
        // 130 pixels below the top of the 1080-high screen.
        Assert.Equal(new Rect(list.x + 10, 1080 - 130, list.width - 20, 30), ScreenRect(Get<Toggle>("FileItem(Clone)")));
    }

    [Fact]
    public void SimulationSpeedKeepsItsSliderAndFieldInStep()
    {
        Do("click Button_Create", "frames 1");
        // The field keeps the text as typed; the slider takes it within its range.
        Assert.Contains("Slider: 3.14159 in [0.1, 10]\n      InputField: 3.14159\n", Do("type InputField 3.14159", "screen"));
        Assert.Contains("Slider: 10 in [0.1, 10]\n      InputField: 20\n", Do("type InputField 20", "screen"));
        // The slider is at its maximum already, so it raises no change, and its next move is shown to the precision.
        Assert.Contains("Slider: 2.46 in [0.1, 10]\n      InputField: 2.5\n", Do("type InputField 10", "slide Slider 2.46", "screen"));
    }

    [Fact]
    public async Task SettingsListTheDisplayModesAndSaveAppliesTheChoice()
    {
        string settings = Do("click Button_Settings", "frames 1", "screen");
        Assert.Contains("Toggle_Fullscreen: (on)", settings);
        // The options marked on are the current resolution and refresh rate.
        Assert.Contains("OptionItem(Clone): (on)\n        Text: \"1920 x 1080\"\n      OptionItem(Clone): (off)\n        Text: \"1600 x 900\"\n      OptionItem(Clone): (off)\n        Text: \"1280 x 720\"\n", settings);
        Assert.Contains("OptionItem(Clone): (off)\n        Text: \"120 Hz.\"\n      OptionItem(Clone): (on)\n        Text: \"60 Hz.\"\n", settings);

        // To 1600 x 900 and back, and there again, where the rates of 1920 x 1080 make way for its one.
        Task switching = Task.Run(() => Do("click OptionItem(Clone)#2", "frames 2", "click OptionItem(Clone)#1", "frames 2", "click OptionItem(Clone)#2", "frames 2"));
        // Bounded the same way, so a hang while switching fails the test.
        Assert.Same(switching, await Task.WhenAny(switching, Task.Delay(10000)));
        // After the three resolutions, OptionItem(Clone)#4 is now the only rate offered for 1600 x
        // 900.
        settings = Do("click OptionItem(Clone)#4", "click Toggle_Fullscreen", "frames 1", "screen");
        Assert.Contains("OptionItem(Clone): (on)\n        Text: \"60 Hz.\"\n", settings);
        Assert.DoesNotContain("120 Hz.", settings);

        Do("click Button_Save");
        // Save applies the choice: the resolution with its rate, and windowed mode.
        Assert.Equal("1600 x 900 @ 60Hz", Screen.currentResolution.ToString());
        Assert.False(Screen.fullScreen);
        Assert.Contains("== MainMenu", Do("click Button_BackToMainMenu", "frames 1", "screen"));
    }

    [Fact]
    public void HelpAndAboutLaysOutItsLinesAndReturns()
    {
        string help = Do("click Button_HelpAndAbout", "frames 1", "screen");
        Assert.Contains("== HelpAndAboutMenu", help);
        Assert.Contains("HelpLine10: \"Escape returns to the editor.\"", help);

        RectTransform line3 = (RectTransform)Get<Text>("HelpLine3").transform;
        // A line moved by hand is put back on the next frame, HelpLine3 returning to 70 below its
        // anchor.
        line3.anchoredPosition = new Vector2(500, -500);
        Do("frames 1");
        Assert.Equal(new Vector2(0, -70), line3.anchoredPosition);
        Assert.Contains("== MainMenu", Do("click Button_BackToMainMenu", "frames 1", "screen"));
    }

    [Fact]
    public void UniqueInputFieldNumbersATakenName()
    {
        Do("click Button_Create", "click Button_EditRelations", "click Button_Add", "click Button_Add", "click Button_Add", "frames 2");
        // Traced: #9 takes Calm; #10's Calm clashes and, having no counter, becomes Calm_2; #11's
        // Calm_2 clashes and counts from 1 to Calm_1; #9 typing Calm again clashes only with
        // itself and stays Calm.
        string relations = Do("type RelationName#9 Calm", "type RelationName#10 Calm", "type RelationName#11 Calm_2", "type RelationName#9 Calm", "screen");
        // A name without a counter counts from 2, one with a counter from 1; a field never clashes with itself.
        Assert.Contains("RelationName: Calm\n", relations);
        Assert.Contains("RelationName: Calm_2\n", relations);
        Assert.Contains("RelationName: Calm_1\n", relations);
    }

    [Fact]
    public void ExitQuits()
    {
        // Nothing requests a quit until Exit is clicked.
        Assert.False(Player.QuitRequested);
        Do("click Button_Exit");
        Assert.True(Player.QuitRequested);
    }

    [Fact]
    public void TabNavigatesTooltipsShowAndPanelsAndListsAreLaidOut()
    {
        WriteScenario("Alpha", Reef);
        WriteScenario("Beta", Reef);
        Do("frames 2");
        Rect first = ScreenRect(Get<Toggle>("FileItem(Clone)"));
        Rect second = ScreenRect(Get<Toggle>("FileItem(Clone)", 2));
        // Items are 600 by 30 and sit 5 pixels apart. The first item's y of 950 puts its top edge
        // 100 pixels and its bottom edge 130 pixels below the top of the screen.
        Assert.Equal(new Rect(320, 1080 - 130, 600, 30), first);
        Assert.Equal(first.yMin - 5, second.yMax);

        // The tooltip shows after its delay of 0.3 s, goes when the cursor moves past 15 pixels and
        // shows again after another rest; it goes when the cursor leaves.
        string shown = "Tooltip_Play(Clone): \"Plays the selected scenario\"";
        Assert.DoesNotContain(shown, Do("mouse Button_Play", "frames 10", "screen"));
        // Ten frames fall short of the delay; ten more reach it.
        Assert.Contains(shown, Do("frames 10", "screen"));
        Assert.DoesNotContain(shown, Do("mouse 200 960", "frames 1", "screen"));
        Assert.Contains(shown, Do("frames 20", "screen"));
        Assert.DoesNotContain(shown, Do("mouse 1500 500", "frames 1", "screen"));

        Screen.SetResolution(1280, 720, false, 60);
        Do("frames 1");
        // After a resolution change, the tooltip panel fills the new 1280 by 720 screen.
        Assert.Equal(new Rect(0, 0, 1280, 720), ScreenRect(GameObject.Find("TooltipDisplayPanel").transform));

        Do("click Button_Create", "frames 1", "click ScenarioName", "key tab");
        // Tab moves from ScenarioName to the Scene dropdown, then to the speed slider.
        Assert.Equal("Scene", EventSystem.current.currentSelectedGameObject.name);
        Do("key tab");
        Assert.Equal("Slider", EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void ShiftTabGoesBackAndTheMainMenuReturnsWithTheEditorsManagers()
    {
        Do("click Button_Create", "click Button_Save", "frames 2");
        // Saving an untouched new scenario writes New Scenario_1. The editors' managers exist
        // again after the return to the menu.
        Assert.True(IOManager.Instance != null && EditorOverseer.Instance != null);

        string first = Do("click New Scenario_1", "click Button_Edit", "frames 2", "click ScenarioName", "screen");
        Assert.Contains("ScenarioName: New Scenario_1 (selected)", first);
        Assert.NotEqual(first, Do("key tab", "screen"));
        // Shift with Tab undoes the Tab, restoring the dump exactly.
        Assert.Equal(first, Do("press left shift", "key tab", "release left shift", "screen"));
    }
}
