/*
 * Turns the string-only raw scenario into typed values in three blocks: the scenario settings,
 * then each swarm, then each relation. Each block runs in its own try/catch. A failure logs the
 * scenario name and marks the result false, but the remaining blocks still run. Fields and list
 * entries set before the failing call stay in place. The lists are appended to and never cleared,
 * so parsing into the same instance twice adds every swarm and relation again.
 */
using System;
using System.Security;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace ParsedScenarioDefinition
{
    /// <summary>
    /// A class representing the parameters of a scenario in a primitive form for easy access by the ScenarioExecutionCommand.
    /// </summary>
    public class ScenarioDefinition
    {
        public string scenarioName;
        public string scene;
        public float simulationSpeed;
        public float secondsToSimulationStart;
        public bool enableLoadBalancer;
        public int maxMemberCalculationsPerCycle;
        public List<string> activeGizmoGroups;

        public List<SwarmDefinition> swarmDefinitions = new List<SwarmDefinition>();
        public List<RelationDefinition> relationDefinitions = new List<RelationDefinition>();

        /// <summary>
        /// Returns true only when all three blocks parsed without an exception.
        /// </summary>
        public bool ParseRaw(RawScenarioDefinition.ScenarioDefinition raw)
        {
            bool success = true;
            try
            {
                ParseScenario(raw);
            }
            catch (Exception)
            {
                success = false;
                Debug.Log("ScenarioDefinition " + raw.scenarioName + " could not be parsed. Wrong formatting or invalid type of parameters in environment block.");
            }

            try
            {
                // If one swarm fails, the swarms parsed before it remain in swarmDefinitions.
                ParseSwarms(raw);
            }
            catch (Exception)
            {
                success = false;
                Debug.Log("ScenarioDefinition " + raw.scenarioName + " could not be parsed. Wrong formatting or invalid type of parameters in swarm block.");
            }

            try
            {
                ParseRelations(raw);
            }
            catch (Exception)
            {
                success = false;
                Debug.Log("ScenarioDefinition " + raw.scenarioName + " could not be parsed. Wrong formatting or invalid type of parameters in relation block.");
            }

            return success;
        }

        void ParseScenario(RawScenarioDefinition.ScenarioDefinition raw)
        {
            scenarioName = raw.scenarioName;
            scene = raw.scene;
            // Scenario files hold numbers with a dot, whatever the current culture.
            simulationSpeed = float.Parse(raw.simulationSpeed, CultureInfo.InvariantCulture);
            secondsToSimulationStart = float.Parse(raw.secondsToSimulationStart, CultureInfo.InvariantCulture);
            // Boolean.Parse accepts "True" or "False" in any letter case and throws on anything
            // else, which the caller catches.
            enableLoadBalancer = Boolean.Parse(raw.enableLoadBalancer);
            maxMemberCalculationsPerCycle = int.Parse(raw.maxMemberCalculationsPerCycle);
            // Copies the raw list, so later edits to the raw gizmo groups do not reach this
            // instance. A null raw list throws here and fails the environment block.
            activeGizmoGroups = new List<string>(raw.activeGizmoGroups);
        }

        void ParseSwarms(RawScenarioDefinition.ScenarioDefinition raw)
        {
            foreach (RawScenarioDefinition.SwarmDefinition swarmDefinition in raw.swarmDefinitions)
            {       
               swarmDefinitions.Add(new SwarmDefinition(swarmDefinition));
            }

        }

        void ParseRelations(RawScenarioDefinition.ScenarioDefinition raw)
        {
            // Relations are parsed without reference to the swarms, so a relation name used by a
            // RelationPair is not checked here.
            foreach (RawScenarioDefinition.RelationDefinition relationDefinition in raw.relationDefinitions)
            {
                relationDefinitions.Add(new RelationDefinition(relationDefinition));
            }
        }

    }
}
