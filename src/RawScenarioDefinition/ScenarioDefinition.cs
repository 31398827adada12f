/*
 * String-only scenario description holding editable defaults, later turned into typed values by
 * the ParsedScenarioDefinition classes. The constructor fills in the scenario settings and empty
 * swarm and relation lists. CreateDefaultRelations replaces the relations with eight presets.
 * Their function strings list (distance, strength) pairs that PolygonInfluence sorts by distance
 * and interpolates between.
 */
using System.Security;
using System.Collections.Generic;
using UnityEngine;

namespace RawScenarioDefinition
{
    /// <summary>
    /// A class representing the parameters of a scenario in a serializable string form, which is also used by the ScenarioEditor.
    /// </summary>
    public class ScenarioDefinition
    {
        public string scenarioName;
        public string scene;
        public string simulationSpeed;
        public string secondsToSimulationStart;
        public string enableLoadBalancer;
        public string maxMemberCalculationsPerCycle;
        public List<string> activeGizmoGroups;

        public List<SwarmDefinition> swarmDefinitions;
        public List<RelationDefinition> relationDefinitions;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScenarioDefinition"/> class and populates it with default values.
        /// </summary>
        public ScenarioDefinition()
        {
            scenarioName = "New Scenario_1";
            scene = "Aquarium";
            // Parsed with the invariant culture, so "1" gives a speed of 1.0.
            simulationSpeed = "1";
            secondsToSimulationStart="2.0";
            // Must be text Boolean.Parse accepts, "True" or "False" in any case.
            enableLoadBalancer="True";
            maxMemberCalculationsPerCycle="100";
            // Only the swarm member gizmo group is switched on by default.
            activeGizmoGroups = new List<string>{ SwarmManager.GizmoDrawGroup_SwarmMembers };
            swarmDefinitions = new List<SwarmDefinition>();
            relationDefinitions = new List<RelationDefinition>();
        }

        /// <summary>
        /// Assign the default relation definitions of ignorance, social, antisocial, dislike, frightened, aggression, obstacle and irresistable desire. These are used in the ScenarioCreatorWindow.
        /// </summary>
        public void CreateDefaultRelations()
        {
            // Any existing relations, including hand-made ones, are removed before the presets are
            // added.
            relationDefinitions.Clear();
            RelationDefinition ignorance = new RelationDefinition();
            ignorance.relationName = "Ignorance";
            // A single vertex gives zero at every distance. Zero forces are turned into a zero
            // vector while negative clamping is on.
            ignorance.attractionFunction = "(0, 0)";
            ignorance.repulsionFunction = "(0, 0)";
            relationDefinitions.Add(ignorance);

            RelationDefinition social = new RelationDefinition();
            social.relationName = "Social";
            // Attraction peaks at 0.5 at distance 4. At 4.5 it interpolates to 0.5 - 0.15 * 0.5 =
            // 0.425, and beyond 40 it stays at 0. Repulsion at distance 2 is 2 - 1.5 * 0.5 = 1.25,
            // which InfluenceSet subtracts from the attraction.
            social.attractionFunction = "(1, 0), (2, 0.1), (3, 0.35), (4, 0.5), (5, 0.35), (40, 0)";
            social.repulsionFunction = "(1, 2), (3, 0.5), (6, 0.4), (9, 0.2), (12, 0)";
            relationDefinitions.Add(social);

            RelationDefinition antiSocial = new RelationDefinition();
            antiSocial.relationName = "Antisocial";
            antiSocial.attractionFunction = "(1, 0), (2, 0.05), (3, 0.2), (4, 0.4), (5, 0.2), (30, 0)";
            antiSocial.repulsionFunction = "(1, 3), (4, 0.6), (8, 0.3), (16, 0)"; 
            relationDefinitions.Add(antiSocial);

            RelationDefinition dislike = new RelationDefinition();
            dislike.relationName = "Dislike";
            dislike.attractionFunction = "(0, 0)";
            dislike.repulsionFunction = "(1, 3), (5, 0.6), (10, 0.2), (20, 0)";
            relationDefinitions.Add(dislike);

            RelationDefinition frightened = new RelationDefinition();
            frightened.relationName = "Frightened";
            frightened.attractionFunction = "(0, 0)";
            frightened.repulsionFunction = "(1, 4), (5, 2), (10, 1), (20, 0.2), (30, 0)";
            relationDefinitions.Add(frightened);

            RelationDefinition aggression = new RelationDefinition();
            aggression.relationName = "Aggression";
            aggression.attractionFunction = "(0.5, 0.1), (1, 0.6), (2, 1), (10, 1), (30, 0)";
            aggression.repulsionFunction = "(0, 0)";
            relationDefinitions.Add(aggression);

            RelationDefinition obstacle = new RelationDefinition();
            obstacle.relationName = "Obstacle";
            obstacle.attractionFunction = "(0, 0)";
            // The strength of 1000 at distance 1 or less stays below the default MaxInfluenceValue
            // of 100000, so it is not capped. At distance 2 it interpolates to 505.
            obstacle.repulsionFunction = "(1, 1000), (3, 10), (4, 1), (5, 0.5), (6, 0.1), (8, 0)";
            relationDefinitions.Add(obstacle);

            RelationDefinition desire = new RelationDefinition();
            desire.relationName = "Irresistable Desire";
            // Zero up to distance 5, rising to 4 at distance 15 and falling back to 0 by distance
            // 200, so this preset reaches much farther than the others.
            desire.attractionFunction = "(5, 0), (15, 4), (40, 2), (200, 0)";
            desire.repulsionFunction = "(0, 0)";
            relationDefinitions.Add(desire);
        }
    }
}
