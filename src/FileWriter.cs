/*
 * Builds a scenario file as text lines in a static buffer, then writes them out in one call.
 * NewLineBuffer must run first: it sets the scenario to read and starts an empty buffer. IOManager
 * then calls the environment, swarm and relation builders in that order. Sections are marked by
 * headers built from IOManager's header markers, and values are written as "Key: value" lines.
 */
using UnityEngine;
using System.Collections.Generic;

public static class FileWriter
{
	/// <summary>
	/// Shared by every method below and replaced, not cleared, by NewLineBuffer.
	/// </summary>
	private static List<string> lines;
	
	private static RawScenarioDefinition.ScenarioDefinition workingScenario;
	
	
	public static void NewLineBuffer(RawScenarioDefinition.ScenarioDefinition workingScenario)
	{
		FileWriter.workingScenario = workingScenario;
		
		lines = new List<string> ();
	}
	
	public static void WriteLineBufferToFile(string fullPath)
	{
		// WriteAllLines creates or overwrites the file at fullPath.
		System.IO.File.WriteAllLines (fullPath, lines.ToArray ());
	}
	
	
	public static void CreateEnvironmentLines()
	{
		Header ("Environment");
		KeyValue ("Scenario Name", workingScenario.scenarioName);
		KeyValue ("Scene", workingScenario.scene);
		KeyValue ("Simulation Speed", workingScenario.simulationSpeed);
		KeyValue ("Seconds To Simulation Start", workingScenario.secondsToSimulationStart);
		KeyValue ("Enable Load Balancer", workingScenario.enableLoadBalancer);
		KeyValue ("Max Member Calculations Per Cycle", workingScenario.maxMemberCalculationsPerCycle);
		KeyValue ("Active Gizmo Groups", workingScenario.activeGizmoGroups);
	}
	
	/// <summary>
	/// Writes one "Swarm" section per swarm, with blank lines between the groups of values. Each
	/// relation pair becomes its own "Relation: swarm, relation" line.
	/// </summary>
	public static void CreateSwarmDefinitionLines()
	{
		for (int i = 0; i < workingScenario.swarmDefinitions.Count; ++i)
		{
			RawScenarioDefinition.SwarmDefinition swarmDefinition = workingScenario.swarmDefinitions[i];
			Header ("Swarm");
			KeyValue ("Swarm Name", swarmDefinition.swarmName);
			KeyValue ("Swarm Color", swarmDefinition.swarmColor);
			KeyValue ("Population Size", swarmDefinition.populationSize);
			KeyValue ("Spawn Position", swarmDefinition.spawnPosition);
			KeyValue ("Spawn Radius", swarmDefinition.spawnRadius);
			
			Line (string.Empty);
			
			KeyValue ("Minimal Velocity", swarmDefinition.minimalVelocity);
			KeyValue ("Maximal Velocity", swarmDefinition.maximalVelocity);
			KeyValue ("Maximal Angular Velocity", swarmDefinition.maximalAngularVelocity);
			KeyValue ("Inertia", swarmDefinition.inertia);
			KeyValue ("Enable 3D Movement", swarmDefinition.enable3DMovement);
			
			Line (string.Empty);
			
			KeyValue ("View Range", swarmDefinition.viewRange);
			KeyValue ("Mental Capacity", swarmDefinition.mentalCapacity);
			KeyValue ("Priority Selection", swarmDefinition.prioritySelection);
			
			Line (string.Empty);
			
			KeyValue ("Randomization Strength", swarmDefinition.randomizationStrength);
			KeyValue ("Randomization Spread", swarmDefinition.randomizationSpread);
			
			for (int p = 0; p < swarmDefinition.relationPairs.Count; ++p)
			{
				RelationPair relationPair = swarmDefinition.relationPairs[p];
				KeyValue ("Relation", relationPair.swarmName + ", " + relationPair.relationName);
			}
			
			// The trailing blank line is decided by the editor's swarm definitions list count, not
			// by the scenario's own swarm count.
			if (i + 1 < EditorOverseer.Instance.swarmDefinitionsList.Items.Count)
			{
				Line (string.Empty);
			}
		}
	}

	/// <summary>
	/// All relation definitions share one "Relations" header. Each gets a name line and two lines
	/// formatted by EditorUtility.FormatNumberTuples, for attraction and for repulsion, and
	/// consecutive definitions are separated by a blank line.
	/// </summary>
	public static void CreateRelationDefinitionLines()
	{
		Header ("Relations");
		
		
		for (int i = 0; i < workingScenario.relationDefinitions.Count; ++i)
		{
			RawScenarioDefinition.RelationDefinition relationDefinition = workingScenario.relationDefinitions[i];
			KeyValue ("Relation Definition", relationDefinition.relationName);
			
			Line (EditorUtility.FormatNumberTuples (relationDefinition.attractionFunction, 2));
			Line (EditorUtility.FormatNumberTuples (relationDefinition.repulsionFunction, 2));
			
			if (i + 1 < workingScenario.relationDefinitions.Count)
			{
				Line (string.Empty);
			}
		}

	}
	
	
	/// <summary>
	/// Two blank lines separate a header from earlier content, except on an empty buffer. For
	/// example, the first call with "Environment" adds "-- Environment --" and "", while a later
	/// call with "Swarm" adds "", "", "-- Swarm --", "".
	/// </summary>
	public static void Header(string text)
	{
		if (lines.Count != 0)
		{
			Line (string.Empty);
			Line (string.Empty);
		}
		
		Line (IOManager.openHeader + text + IOManager.closeHeader);
		Line (string.Empty);
	}
	
	public static void KeyValue(string key, string value)
	{
		Line (key + ": " + value);
	}
	
	/// <summary>
	/// Joins the values with ", " and no trailing separator: ["a", "b", "c"] gives "a, b, c", and
	/// an empty list gives "Key: ".
	/// </summary>
	public static void KeyValue(string key, List<string> values)
	{
		string compoundValue = string.Empty;

		for (int i = 0; i < values.Count; ++i)
		{
			compoundValue += values[i];
			
			if (i + 1 < values.Count)
			{
				compoundValue += ", ";
			}
		}
		
		KeyValue (key, compoundValue);
	}
	
	public static void Line(string text)
	{
		lines.Add (text);
	}
}
