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
    public const string TwoSwarms = @"-- Environment --

Scenario Name: Reef
Scene: Aquarium
Simulation Speed: 1
Seconds To Simulation Start: 0.5
Enable Load Balancer: False
Max Member Calculations Per Cycle: 100
Active Gizmo Groups: 1


-- Swarm --

Swarm Name: Fish
Swarm Color: (1, 0, 0)
Population Size: 12
Spawn Position: (0, 0, 0)
Spawn Radius: 10

Minimal Velocity: 0
Maximal Velocity: 10
Maximal Angular Velocity: 200
Inertia: 0.3
Enable 3D Movement: True

View Range: 100
Mental Capacity: 4
Priority Selection: Influence

Randomization Strength: 0.1
Randomization Spread: 1.0
Relation: Fish, Social
Relation: Shark, Frightened


-- Swarm --

Swarm Name: Shark
Swarm Color: (0, 0, 1)
Population Size: 3
Spawn Position: (0, 0, 10)
Spawn Radius: 2

Minimal Velocity: 0
Maximal Velocity: 5
Maximal Angular Velocity: 200
Inertia: 0.3
Enable 3D Movement: True

View Range: 100
Mental Capacity: 4
Priority Selection: Influence

Randomization Strength: 0.1
Randomization Spread: 1.0
Relation: Shark, Ignorance


-- Relations --

Relation Definition: Ignorance
(0, 0)
(0, 0)

Relation Definition: Social
(1, 0), (2, 0.1), (3, 0.35), (4, 0.5), (5, 0.35), (40, 0)
(1, 2), (3, 0.5), (6, 0.4), (9, 0.2), (12, 0)

Relation Definition: Frightened
(0, 0)
(1, 4), (5, 2), (10, 1), (20, 0.2), (30, 0)
";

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
        Do("frames 1", "click " + name, "click Button_Play", "frames 2");
    }

    public void Dispose()
    {
        Player.Reset();
        Directory.Delete(dataFolder, true);
    }
}
