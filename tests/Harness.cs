using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh run of the program for each test, as the example joins it: its scenes, the Editor scene
/// loaded first, a scenarios folder of its own, and the example's commands.
/// </summary>
public abstract class Harness : IDisposable
{
    /// <summary>
    /// Two swarms in the Aquarium: Fish, social among themselves and frightened of the Sharks, and
    /// Sharks, that ignore everyone. The members start moving after half a second.
    /// </summary>
    public static readonly string TwoSwarms = Scenario("Aquarium", 0.5f, false, 100, 1,
        Swarm("Fish", 12, "(0, 0, 0)", 10, 10, true, "Fish, Social", "Shark, Frightened"),
        Swarm("Shark", 3, "(0, 0, 10)", 2, 5, true, "Shark, Ignorance"));

    /// <summary>
    /// A scenario file's text, as FileWriter writes it, with the given swarm sections and the relations
    /// Ignorance, Social, Frightened and Irresistable Desire.
    /// </summary>
    public static string Scenario(string scene, float secondsToStart, bool loadBalancer, int maxCalculations, float speed, params string[] swarms)
    {
        return Invariant($"-- Environment --\n\nScenario Name: Test\nScene: {scene}\nSimulation Speed: {speed}\nSeconds To Simulation Start: {secondsToStart}\nEnable Load Balancer: {loadBalancer}\nMax Member Calculations Per Cycle: {maxCalculations}\nActive Gizmo Groups: 1\n")
            + string.Concat(swarms)
            + "\n\n-- Relations --\n\n"
            + "Relation Definition: Ignorance\n(0, 0)\n(0, 0)\n\n"
            + "Relation Definition: Social\n(1, 0), (2, 0.1), (3, 0.35), (4, 0.5), (5, 0.35), (40, 0)\n(1, 2), (3, 0.5), (6, 0.4), (9, 0.2), (12, 0)\n\n"
            + "Relation Definition: Frightened\n(0, 0)\n(1, 4), (5, 2), (10, 1), (20, 0.2), (30, 0)\n\n"
            + "Relation Definition: Irresistable Desire\n(5, 0), (15, 4), (40, 2), (200, 0)\n(0, 0)\n";
    }

    /// <summary>
    /// A swarm section; each relation is "swarm, relation".
    /// </summary>
    public static string Swarm(string name, int population, string spawnPosition, float spawnRadius, float maxVelocity, bool threeD, params string[] relations)
    {
        string section = Invariant($"\n\n-- Swarm --\n\nSwarm Name: {name}\nSwarm Color: (1, 0, 0)\nPopulation Size: {population}\nSpawn Position: {spawnPosition}\nSpawn Radius: {spawnRadius}\n\nMinimal Velocity: 0\nMaximal Velocity: {maxVelocity}\nMaximal Angular Velocity: 200\nInertia: 0.3\nEnable 3D Movement: {threeD}\n\nView Range: 100\nMental Capacity: 4\nPriority Selection: Influence\n\nRandomization Strength: 0.1\nRandomization Spread: 1.0\n");
        foreach (string relation in relations)
        {
            section += "Relation: " + relation + "\n";
        }
        return section;
    }

    private static string Invariant(FormattableString text)
    {
        return FormattableString.Invariant(text);
    }

    private readonly string dataFolder;
    private readonly StringWriter output = new StringWriter();
    private readonly Program program;

    protected Harness()
    {
        dataFolder = Path.Combine(Path.GetTempPath(), "liquidswarm-test-" + Guid.NewGuid().ToString("N"));
        ScenariosFolder = Path.Combine(dataFolder, "Scenarios");
        Directory.CreateDirectory(ScenariosFolder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataFolder);

        Player.Reset();
        UnityEngine.Random.InitState(7);
        Program.RegisterScenes();
        Player.LoadFirstScene("Editor");
        program = new Program(output);
        Do("frames 2");
    }

    protected string ScenariosFolder { get; }

    /// <summary>
    /// Runs the example's commands; returns what they printed.
    /// </summary>
    protected string Do(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            program.Execute(command);
        }
        return output.ToString();
    }

    protected void WriteScenario(string name, string text)
    {
        File.WriteAllText(Path.Combine(ScenariosFolder, name + ".lss"), text);
    }

    /// <summary>
    /// Writes the scenario, selects it in the main menu and plays it; the simulation has begun when
    /// this returns.
    /// </summary>
    protected void Play(string name, string text)
    {
        WriteScenario(name, text);
        Do("frames 2", "click " + name, "click Button_Play", "frames 2");
    }

    public void Dispose()
    {
        Player.Reset();
        Directory.Delete(dataFolder, true);
    }
}
