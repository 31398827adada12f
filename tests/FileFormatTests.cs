/*
 * Checks the scenario text format in both directions. A definition is written through FileWriter's
 * line buffer to a file in the harness's scenarios folder, read back through FileReader, and must
 * reproduce the same text. Further tests pin down how EditorUtility pulls numbers out of loose
 * text and shapes them into tuples. Others check that numbers keep a dot as the decimal mark under
 * a comma culture, and that ParseRaw returns false when one field does not parse.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The scenario file format: what FileWriter writes and FileReader reads, the numbers EditorUtility
/// extracts and formats, and the values ParsedScenarioDefinition refuses.
/// </summary>
public class FileFormatTests : Harness
{
    private string Write(RawScenarioDefinition.ScenarioDefinition scenario)
    {
        // FileWriter needs NewLineBuffer first, to take the scenario. The three sections are then
        // appended in file order before one write to disk. The file's text is returned so tests
        // can compare exact characters.
        string path = Path.Combine(ScenariosFolder, "written.lss");
        FileWriter.NewLineBuffer(scenario);
        FileWriter.CreateEnvironmentLines();
        FileWriter.CreateSwarmDefinitionLines();
        FileWriter.CreateRelationDefinitionLines();
        FileWriter.WriteLineBufferToFile(path);
        return File.ReadAllText(path);
    }

    /// <summary>Reads the text into the scenario, the sections in another order than the file's.</summary>
    private RawScenarioDefinition.ScenarioDefinition Read(string text, RawScenarioDefinition.ScenarioDefinition scenario)
    {
        // FileReader reads from a path, so the text goes to disk first. Parsing relations, then
        // swarms, then the environment shows each section is located by its header rather than by
        // its position.
        string path = Path.Combine(ScenariosFolder, "read.lss");
        File.WriteAllText(path, text);
        FileReader.PrepareToReadFromFile(scenario, path);
        FileReader.ParseRelationDefinitionLines();
        FileReader.ParseSwarmDefinitionLines();
        FileReader.ParseEnvironmentLines();
        return scenario;
    }

    [Fact]
    public void FileReaderReadsWhatFileWriterWrites()
    {
        // Fly gets only a name, so its other fields are written as a new SwarmDefinition's
        // defaults. Calm has no functions and comes out as "(0, 0)" twice.
        RawScenarioDefinition.ScenarioDefinition scenario = new RawScenarioDefinition.ScenarioDefinition { scenarioName = "Pond", scene = "Terrain", simulationSpeed = "2", secondsToSimulationStart = "0.5", enableLoadBalancer = "False", maxMemberCalculationsPerCycle = "7" };
        scenario.activeGizmoGroups = new List<string> { "1", "3" };
        RawScenarioDefinition.SwarmDefinition frog = new RawScenarioDefinition.SwarmDefinition { swarmName = "Frog", swarmColor = "(0, 1, 0)", populationSize = "5", spawnPosition = "(1, 2, 3)", spawnRadius = "4", minimalVelocity = "1", maximalVelocity = "2", maximalAngularVelocity = "90", inertia = "0.5", enable3DMovement = "False", viewRange = "30", mentalCapacity = "2", prioritySelection = "Distance", randomizationStrength = "0", randomizationSpread = "0.5" };
        frog.relationPairs.Add(new RelationPair { swarmName = "Frog", relationName = "Calm" });
        frog.relationPairs.Add(new RelationPair { swarmName = "Fly", relationName = "Hunger" });
        scenario.swarmDefinitions.Add(frog);
        scenario.swarmDefinitions.Add(new RawScenarioDefinition.SwarmDefinition { swarmName = "Fly" });
        scenario.relationDefinitions.Add(new RawScenarioDefinition.RelationDefinition { relationName = "Calm" });
        // The attraction "1 2 3 4 5" is written as "(1, 2), (3, 4)": the numbers are paired and
        // the unpaired 5 is dropped.
        scenario.relationDefinitions.Add(new RawScenarioDefinition.RelationDefinition { relationName = "Hunger", attractionFunction = "1 2 3 4 5", repulsionFunction = "(-1, 0.5)" });

        string text = Write(scenario);
        // Each header is followed by a blank line and each later header is preceded by two. Field
        // groups inside a swarm are separated by one blank line.
        Assert.StartsWith("-- Environment --\n\nScenario Name: Pond\nScene: Terrain\nSimulation Speed: 2\nSeconds To Simulation Start: 0.5\nEnable Load Balancer: False\nMax Member Calculations Per Cycle: 7\nActive Gizmo Groups: 1, 3\n\n\n-- Swarm --\n\nSwarm Name: Frog\nSwarm Color: (0, 1, 0)\nPopulation Size: 5\nSpawn Position: (1, 2, 3)\nSpawn Radius: 4\n\nMinimal Velocity: 1\n", text);
        Assert.Contains("Priority Selection: Distance\n\nRandomization Strength: 0\nRandomization Spread: 0.5\nRelation: Frog, Calm\nRelation: Fly, Hunger\n", text);
        Assert.Contains("-- Swarm --\n\nSwarm Name: Fly\n", text);
        Assert.EndsWith("\n\n\n-- Relations --\n\nRelation Definition: Calm\n(0, 0)\n(0, 0)\n\nRelation Definition: Hunger\n(1, 2), (3, 4)\n(-1, 0.5)\n", text);

        RawScenarioDefinition.ScenarioDefinition read = Read(text, new RawScenarioDefinition.ScenarioDefinition());
        Assert.Equal(new[] { "1", "3" }, read.activeGizmoGroups);
        Assert.Equal("Fly", read.swarmDefinitions[0].relationPairs[1].swarmName);
        Assert.Equal("Hunger", read.swarmDefinitions[0].relationPairs[1].relationName);
        // Writing the read scenario again must give identical text, so a round trip loses and
        // reformats nothing.
        Assert.Equal(text, Write(read));
    }

    [Fact]
    public async Task FileReaderKeepsToItsHeaderBoundsAndKeyPrefixes()
    {
        // The headers carry extra spaces, and Swarm One ends with a non-relation line directly
        // before the next header. The text also ends without a newline.
        RawScenarioDefinition.ScenarioDefinition read = Read("--  Environment  --\nScenario Name: Bay: North\nScene: Terrain\n\n"
            + "-- Swarm --\nSwarm Name: One\nRelation: One, Calm\nRelation: Two, Afraid\nInertia: 0.9\n"
            + "-- Swarm --\nSwarm Name: Two\n\n"
            + "-- Relations --\nRelation Definition: Calm\n(1, 2)\n(3, 4)\nRelation Definition: Afraid\n(0, 0)\n(1, 4)",
            new RawScenarioDefinition.ScenarioDefinition());
        // The header is trimmed inside its markers; only the first ':' splits key from value.
        Assert.Equal("Bay: North", read.scenarioName);
        Assert.Equal("Terrain", read.scene);
        Assert.Equal(new[] { "One", "Two" }, read.swarmDefinitions.ConvertAll(swarm => swarm.swarmName));
        // Every "Relation" line of a section is read in order, and so is the last line before the next header.
        Assert.Equal(new[] { "Two", "Afraid" }, new[] { read.swarmDefinitions[0].relationPairs[1].swarmName, read.swarmDefinitions[0].relationPairs[1].relationName });
        Assert.Equal("0.9", read.swarmDefinitions[0].inertia);
        // Swarm Two has no Relation lines, so Swarm One's relation lines do not carry over into
        // it.
        Assert.Empty(read.swarmDefinitions[1].relationPairs);
        Assert.Equal(new[] { "Calm", "Afraid" }, read.relationDefinitions.ConvertAll(relation => relation.relationName));
        Assert.Equal("(3, 4)", read.relationDefinitions[0].repulsionFunction);
        Assert.Equal("(1, 4)", read.relationDefinitions[1].repulsionFunction);

        // Missing sections leave no swarms and no relations, whatever the scenario held.
        Read("-- Environment --\nScenario Name: Solo\n", read);
        // The same scenario object is read into again: the name is replaced and both lists are
        // emptied, not appended to.
        Assert.Equal("Solo", read.scenarioName);
        Assert.Empty(read.swarmDefinitions);
        Assert.Empty(read.relationDefinitions);

        // A swarm header right before another gives a swarm of the defaults, and reading goes on.
        Task<RawScenarioDefinition.ScenarioDefinition> reading = Task.Run(() => Read("-- Swarm --\n-- Swarm --\nSwarm Name: Two\n", new RawScenarioDefinition.ScenarioDefinition()));
        // The read runs on another task and gets ten seconds. If it has not finished by then,
        // WhenAny returns the delay and the test fails instead of hanging on the two adjacent
        // headers.
        Assert.Same(reading, await Task.WhenAny(reading, Task.Delay(10000)));
        Assert.Equal(new[] { new RawScenarioDefinition.SwarmDefinition().swarmName, "Two" }, reading.Result.swarmDefinitions.ConvertAll(swarm => swarm.swarmName));
    }

    [Fact]
    public void EditorUtilityExtractsAndFormatsNumbers()
    {
        // Letters split the numbers, a leading minus stays with its number, and a trailing dot
        // stays part of "3.".
        Assert.Equal(new[] { "1.5", "-2", "3." }, EditorUtility.ExtractNumbers("a1.5b-2 (3.)"));
        // Only the first dot is kept, so "1.2.3" becomes "1.23".
        Assert.Equal("1.23", EditorUtility.FormatNumber("1.2.3"));
        // Tuples default to pairs, and the leftover 5 cannot fill one.
        Assert.Equal("(1, 2), (3, 4)", EditorUtility.FormatNumberTuples("1 2 3 4 5"));
        // With a tuple size of three the letters are skipped, and the same dot rule turns "1..0"
        // into "1.0".
        Assert.Equal("(0.5, -1, 1.0)", EditorUtility.FormatNumberTuples("r 0.5 g -1 b 1..0", 3));
        Assert.Equal(string.Empty, EditorUtility.FormatNumberTuples("none"));
        Assert.Equal(new Color(1, 0.5f, 0, 1), EditorUtility.ParseRGB("(1, 0.5, 0)"));
        // Fewer than three components give magenta instead of a partial colour.
        Assert.Equal(Color.magenta, EditorUtility.ParseRGB("(1, 0.5)"));
        // The incomplete tuple "(3)" is left out.
        Assert.Equal(new[] { new Vector2(1, 2) }, EditorUtility.ParseNumberTuples2("(1, 2), (3)"));
    }

    [Fact]
    public void ScenarioNumbersKeepTheirDotUnderACommaCulture()
    {
        // de-DE reads a comma as the decimal mark, so "2.5" would misparse under the current
        // culture. The culture is saved here and restored in finally.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // Harness.Scenario formats invariantly, so the file holds dots. The colour is swapped
            // for one with a fraction.
            string reef = Scenario("Aquarium", 0.5f, false, 100, 2.5f, Swarm("Fish", 3, "(0, 0, 0)", 2.5f, 1.5f, true, "Fish, Social"))
                .Replace("Swarm Color: (1, 0, 0)", "Swarm Color: (1, 0.5, 0)");
            Play("Reef", reef);
            ParsedScenarioDefinition.ScenarioDefinition played = SwarmManager.Instance.RunningScenario;
            Assert.Equal(2.5f, played.simulationSpeed);
            Assert.Equal(0.5f, played.secondsToSimulationStart);
            Assert.Equal(new[] { 2.5f, 1.5f, 0.3f }, new[] { played.swarmDefinitions[0].spawnRadius, played.swarmDefinitions[0].maximalVelocity, played.swarmDefinitions[0].inertia });
            Assert.Equal(new Color(1, 0.5f, 0), played.swarmDefinitions[0].swarmColor);
            Assert.Equal(0.35f, played.relationDefinitions[1].attractionFunction[2].y);

            // The editor reads the speed and writes it back as it was.
            WriteScenario("Reef", EditorTests.Reef);
            // Escape leaves the running simulation. The Reef file is then opened in the editor and
            // saved without edits.
            Do("key escape", "frames 2", "click Reef", "click Button_Edit", "frames 2", "click Button_Save", "frames 2");
            Assert.Equal(EditorTests.Reef, File.ReadAllText(Path.Combine(ScenariosFolder, "Reef.lss")));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ParsedScenarioDefinitionRefusesValuesThatDoNotParse()
    {
        RawScenarioDefinition.ScenarioDefinition raw = new RawScenarioDefinition.ScenarioDefinition();
        raw.swarmDefinitions.Add(new RawScenarioDefinition.SwarmDefinition());
        // One default swarm plus the default relations parses; this is the baseline for each bad
        // field below.
        raw.CreateDefaultRelations();
        Assert.True(new ParsedScenarioDefinition.ScenarioDefinition().ParseRaw(raw));

        // Each case breaks one field and restores the one before, so each false result comes from
        // that field alone: a word for a float, a fraction for a count, "yes" for a boolean.
        raw.simulationSpeed = "fast";
        Assert.False(new ParsedScenarioDefinition.ScenarioDefinition().ParseRaw(raw));
        raw.simulationSpeed = "1";
        raw.swarmDefinitions[0].populationSize = "2.5";
        Assert.False(new ParsedScenarioDefinition.ScenarioDefinition().ParseRaw(raw));
        raw.swarmDefinitions[0].populationSize = "20";
        raw.swarmDefinitions[0].enable3DMovement = "yes";
        Assert.False(new ParsedScenarioDefinition.ScenarioDefinition().ParseRaw(raw));
    }
}
