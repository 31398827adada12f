using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The program starts in the Editor scene, plays a scenario into its simulation scene and comes
/// back, as the example joins it.
/// </summary>
public class StartTests : Harness
{
    [Fact]
    public void ScenarioPlayedFromTheMainMenuRunsAndEscapeReturns()
    {
        WriteScenario("Reef", TwoSwarms);
        Assert.Contains("FileItem(Clone): \"Reef\" (off)", Do("frames 2", "screen"));

        string simulation = Do("click Reef", "click Button_Play", "frames 2", "screen");
        Assert.Equal("Aquarium", SceneManager.GetActiveScene().name);
        Assert.Contains("Swarms: 2", simulation);
        Assert.Contains("SwarmMembers: 15", simulation);
        // The members' box stays while the start-off lasts (0.5 s) and moves after it.
        string members = DrawnMembers(simulation);
        Assert.Equal(members, DrawnMembers(Do("frames 20", "screen")));
        Assert.NotEqual(members, DrawnMembers(Do("frames 40", "screen")));

        string menu = Do("key escape", "frames 1", "screen");
        Assert.Equal("Editor", SceneManager.GetActiveScene().name);
        Assert.Contains("== MainMenu", menu);
        Assert.Contains("\"Reef\"", menu);
    }

    /// <summary>The line of the swarms' triangles, with the box that holds them.</summary>
    private static string DrawnMembers(string screen)
    {
        return screen.Split('\n').Single(line => line.StartsWith("Drawn triangles: 15 x RGBA(1.000, 0.000, 0.000, 1.000), "));
    }
}
