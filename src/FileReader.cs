/*
 * Parses a plain-text scenario file into a shared scenario object, section by section.
 * PrepareToReadFromFile must run first: it stores the target object and loads every line into the
 * static list that all other methods read. Each Parse method calls SetBoundsByHeader to mark a
 * header-enclosed section in lowerBound and upperBound. It then finds keyed lines only inside that
 * range with KeyIndexInBounds and takes the text after the colon with Value or MultiValue. All
 * values are stored as strings without conversion. Every header search overwrites the bounds, so
 * one parse must finish before the next starts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class FileReader
{
    // ~~~~~~~~~~~~~~~~
    // Variables: Static
    // ~~~~~~~~~~~~~~~~

    private static List<string> lines;
    /// <summary>
    /// Index of the current section's header line, or -1 after a failed header search.
    /// </summary>
    private static int lowerBound;
    /// <summary>
    /// First line after the section: the next header's index or lines.Count. It is exclusive in
    /// every search.
    /// </summary>
    private static int upperBound;
    private static RawScenarioDefinition.ScenarioDefinition workingScenario;

    // ~~~~~~~~~~~~~~~~~~~~
    // Loop Section (Parser): Static
    // ~~~~~~~~~~~~~~~~~~~~

    public static void PrepareToReadFromFile(RawScenarioDefinition.ScenarioDefinition workingScenario, string fullPath)
    {
        FileReader.workingScenario = workingScenario;
        // The whole file is held in memory; File.ReadAllLines throws if the path cannot be read.
        lines = File.ReadAllLines(fullPath).ToList();
    }

    public static void ParseEnvironmentLines()
    {
        // Only the first Environment section is used. Keys missing from it leave the matching
        // scenario values as they were.
        if (!SetBoundsByHeader(0, "Environment"))
        {
            Debug.Log("FileReader: ParseEnvironmentLines could not find header; skips.");
            return;
        }

        int index = -1;

        // Lookups match by prefix on the trimmed line, and the first match in the section wins.
        index = KeyIndexInBounds("Scenario Name");
        if (index >= 0)
        {
            workingScenario.scenarioName = Value(index);
        }

        index = KeyIndexInBounds("Scene");
        if (index >= 0)
        {
            workingScenario.scene = Value(index);
        }

        index = KeyIndexInBounds("Simulation Speed");
        if (index >= 0)
        {
            workingScenario.simulationSpeed = Value(index);
        }

        index = KeyIndexInBounds("Seconds To Simulation Start");
        if (index >= 0)
        {
            workingScenario.secondsToSimulationStart = Value(index);
        }

        index = KeyIndexInBounds("Enable Load Balancer");
        if (index >= 0)
        {
            workingScenario.enableLoadBalancer = Value(index);
        }

        index = KeyIndexInBounds("Max Member Calculations Per Cycle");
        if (index >= 0)
        {
            workingScenario.maxMemberCalculationsPerCycle = Value(index);
        }

        index = KeyIndexInBounds("Active Gizmo Groups");
        if (index >= 0)
        {
            // Stored as the comma-separated entries, each trimmed.
            workingScenario.activeGizmoGroups = MultiValue(index);
        }
    }

    public static void ParseSwarmDefinitionLines()
    {
        // Swarms are cleared before the header check, so a file without a Swarm section ends with
        // no swarms.
        workingScenario.swarmDefinitions.Clear();

        if (!SetBoundsByHeader(0, "Swarm"))
        {
            Debug.Log("FileReader: ParseSwarmDefinitionLines could not find header; skips.");
            return;
        }

        // Each pass fills one swarm from the current section. The while condition searches from
        // upperBound, the line after this section, for the next Swarm header. Example: Swarm
        // headers at indices 5 and 20 and another header at 35 give passes over 5 to 19 and 20 to
        // 34. The search from 35 then fails and ends the loop.
        do
        {
            RawScenarioDefinition.SwarmDefinition newSwarmDefinition = new RawScenarioDefinition.SwarmDefinition();
            // Emptied so that only this section's Relation lines fill the list.
            newSwarmDefinition.relationPairs.Clear();

            workingScenario.swarmDefinitions.Add(newSwarmDefinition);

            int index = -1;

            index = KeyIndexInBounds("Swarm Name");
            if (index >= 0)
            {
                newSwarmDefinition.swarmName = Value(index);
            }

            index = KeyIndexInBounds("Swarm Color");
            if (index >= 0)
            {
                newSwarmDefinition.swarmColor = Value(index);
            }

            index = KeyIndexInBounds("Population Size");
            if (index >= 0)
            {
                newSwarmDefinition.populationSize = Value(index);
            }

            index = KeyIndexInBounds("Spawn Position");
            if (index >= 0)
            {
                newSwarmDefinition.spawnPosition = Value(index);
            }

            index = KeyIndexInBounds("Spawn Radius");
            if (index >= 0)
            {
                newSwarmDefinition.spawnRadius = Value(index);
            }

            index = KeyIndexInBounds("Minimal Velocity");
            if (index >= 0)
            {
                newSwarmDefinition.minimalVelocity = Value(index);
            }

            index = KeyIndexInBounds("Maximal Velocity");
            if (index >= 0)
            {
                newSwarmDefinition.maximalVelocity = Value(index);
            }

            index = KeyIndexInBounds("Maximal Angular Velocity");
            if (index >= 0)
            {
                newSwarmDefinition.maximalAngularVelocity = Value(index);
            }

            index = KeyIndexInBounds("Inertia");
            if (index >= 0)
            {
                newSwarmDefinition.inertia = Value(index);
            }

            index = KeyIndexInBounds("Enable 3D Movement");
            if (index >= 0)
            {
                newSwarmDefinition.enable3DMovement = Value(index);
            }

            index = KeyIndexInBounds("View Range");
            if (index >= 0)
            {
                newSwarmDefinition.viewRange = Value(index);
            }

            index = KeyIndexInBounds("Mental Capacity");
            if (index >= 0)
            {
                newSwarmDefinition.mentalCapacity = Value(index);
            }

            index = KeyIndexInBounds("Priority Selection");
            if (index >= 0)
            {
                newSwarmDefinition.prioritySelection = Value(index);
            }

            index = KeyIndexInBounds("Randomization Strength");
            if (index >= 0)
            {
                newSwarmDefinition.randomizationStrength = Value(index);
            }

            index = KeyIndexInBounds("Randomization Spread");
            if (index >= 0)
            {
                newSwarmDefinition.randomizationSpread = Value(index);
            }

            index = KeyIndexInBounds("Relation");
            // After each match, index is advanced by one and the search resumes there. Every
            // Relation line in the section is read once, in file order, until -1.
            for (; index >= 0; index++, index = KeyIndexInBounds(index, "Relation"))
            {
                RelationPair newRelationPair = new RelationPair();

                List<string> contents = MultiValue(index);
                // "Relation: Prey, Flee" gives "Prey" and "Flee". A line with fewer than two
                // comma-separated values makes this indexing throw.
                newRelationPair.swarmName = contents[0];
                newRelationPair.relationName = contents[1];

                newSwarmDefinition.relationPairs.Add(newRelationPair);
            }
        }
        while (SetBoundsByHeader(upperBound, "Swarm"));    // Attempt reassignment: Has header or setting didnt work
    }

    public static void ParseRelationDefinitionLines()
    {
        // Cleared up front, so a missing Relations section leaves no relation definitions.
        workingScenario.relationDefinitions.Clear();

        if (!SetBoundsByHeader(0, "Relations"))
        {
            Debug.Log("FileReader: ParseRelationDefinitionLines could not find header; skips.");
            return;
        }

        // The first entry is found by its "Relation Definition" key. Later entries are found by a
        // "Relation" prefix, searched from the line after the previous name line.
        for (int index = KeyIndexInBounds("Relation Definition"); index >= 0; index++, index = KeyIndexInBounds(index, "Relation"))
        {
            RawScenarioDefinition.RelationDefinition newRelationDefinition = new RawScenarioDefinition.RelationDefinition();

            // Each entry spans three consecutive lines: name, attraction function, repulsion
            // function. The two following lines are read by position, without checking their keys.
            newRelationDefinition.relationName = Value(index);
            newRelationDefinition.attractionFunction = Value(index + 1);
            newRelationDefinition.repulsionFunction = Value(index + 2);

            workingScenario.relationDefinitions.Add(newRelationDefinition);
        }
    }

    // ~~~~~~~~~~~~~~~~~~~~~~~~~~
    // Loop Section (Parser): Static: Helpers
    // ~~~~~~~~~~~~~~~~~~~~~~~~~~

    public static bool SetBoundsByHeader(int startIndex, string header)
    {
        // Reset first, so a failed search leaves both bounds at -1.
        lowerBound = -1;
        upperBound = -1;

        for (int i = startIndex; i < lines.Count; i++)
        {
            if (!IsHeader(i))
            {
                continue;
            }

            // Eliminate chafe before comparison
            string rawHeader = lines[i].Trim();
            // The opening and closing markers are cut off and the remainder is trimmed. The
            // comparison with header is then exact and case-sensitive.
            int length = rawHeader.Length - IOManager.openHeader.Length - IOManager.closeHeader.Length;
            string refinedHeader = rawHeader.Substring(IOManager.openHeader.Length, length).Trim();

            if (refinedHeader != header)
            {
                continue;
            }

            lowerBound = i;
            break;
        }

        // Cannot set a valid header-enclosed area
        if (lowerBound == -1)
        {
            return false;
        }

        upperBound = lowerBound + 1;

        // Scans forward to the next header; if there is none, upperBound ends at lines.Count.
        while (upperBound < lines.Count)
        {
            // Early escape: Next header is the new upper bound
            if (IsHeader(upperBound))
            {
                // upperBound stops at the next header, or without one at lines.Count; either way
                // it is the first line after the section.
                break;
            }
            upperBound++;
        }

        return true;
    }

    public static bool IsHeader(int index)
    {
        string line = lines[index].Trim();
        // A header is a trimmed line that starts with the open marker and ends with the close
        // marker.
        if (line.StartsWith(IOManager.openHeader) && line.EndsWith(IOManager.closeHeader))
        {
            return true;
        }
        return false;
    }

    public static int KeyIndexInBounds(string key)
    {
        return KeyIndexInBounds(lowerBound, key);
    }

    // Looks for the FIRST occurence of key in the lower-upper bounds
    public static int KeyIndexInBounds(int startingIndex, string key)
    {
        // Should not occur, but is definitely sloppy
        if (startingIndex < lowerBound)
        {
            return -1;
        }

        // The bound is exclusive: it is the first line after the section.
        for (int i = startingIndex; i < upperBound; i++)
        {
            string line = lines[i].Trim();
            if (line.StartsWith(key))
            {
                return i;
            }
        }

        // Reached when no line in the range starts with key, including when both bounds are -1 and
        // nothing is scanned.
        return -1;
    }

    public static string Value(int index)
    {
        int start = 0;
        if (lines[index].Contains(':'))
        {
            // Everything after the first colon is the value, so later colons stay in it. Without a
            // colon, the whole trimmed line is returned. Example: "Population Size: 50" gives
            // "50".
            start = lines[index].IndexOf(':') + 1;
        }

        string line = lines[index].Substring(start);
        line = line.Trim();
        return line;
    }

    public static List<string> MultiValue(int index)
    {
        string rawContent = Value(index);
        // An empty value gives one empty entry, not an empty list.
        List<string> content = rawContent.Split(',').ToList();

        for(int i = 0; i < content.Count; i++)
        {
            content[i] = content[i].Trim();
        }

        return content;
    }
}
