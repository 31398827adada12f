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

        string menu = Do("key escape", "frames 1", "screen");
        Assert.Equal("Editor", SceneManager.GetActiveScene().name);
        Assert.Contains("== MainMenu", menu);
        Assert.Contains("\"Reef\"", menu);
    }
}
