using System.Security;
using System.Collections.Generic;
using UnityEngine;

namespace RawScenarioDefinition
{
    /// <summary>
    /// A class representing the parameters of a swarm in a serializable string form, which is also used by the ScenarioEditor.
    /// </summary>
    public class SwarmDefinition
    {
        public string swarmName = "New Swarm_1";
        /// <summary>
        /// Parsed as an RGB tuple.
        /// </summary>
        public string swarmColor = "(1.0, 1.0, 1.0)";
        public string populationSize = "20";
        /// <summary>
        /// Parsed as a list of 3-tuples, of which only the first is used.
        /// </summary>
        public string spawnPosition = "(0.0, 0.0, 0.0)";
        public string spawnRadius = "20.0";
        public string minimalVelocity = "0.0";
        public string maximalVelocity = "10.0";
        public string maximalAngularVelocity = "200.0";
        public string inertia = "0.3";
        public string enable3DMovement = "True";
        public string viewRange = "100.0";
        public  string mentalCapacity ="4";
        public string prioritySelection = "Influence";
        /// <summary>
        /// This is passed as the randomization factor, so 0.1 means plus or minus 10 percent per
        /// vertex. The spread of 1.0 is passed as the probability, so randomization always runs.
        /// </summary>
        public string randomizationStrength = "0.1";
        public string randomizationSpread = "1.0";
        public List<RelationPair> relationPairs = new List<RelationPair>();

    }
}
