/*
 * Builds a typed swarm description from the raw strings, one field at a time in declaration order.
 * Any parse error leaves the constructor by exception, so ScenarioDefinition.ParseRaw never adds a
 * half-built swarm and marks its swarm block as failed. Float fields are read with the invariant
 * culture, so "20.0" always means twenty. Integer and boolean fields use the default parsing.
 */
using System;
using System.Security;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace ParsedScenarioDefinition
{
    /// <summary>
    /// A class representing the parameters of a swarm in a primitive form for easy access by the ScenarioExecutionCommand.
    /// </summary>
    public class SwarmDefinition
    {
        public string swarmName;
        public Color swarmColor;
        public int populationSize;
        public Vector3 spawnPosition;
        public float spawnRadius;
        public float minimalVelocity;
        public float maximalVelocity;
        public float maximalAngularVelocity;
        public float inertia;
        public bool enable3DMovement;
        public float viewRange;
        public int mentalCapacity;
        public Priority prioritySelection;
        /// <summary>
        /// Later passed to PolygonInfluence as the randomization factor, so each vertex strength is
        /// scaled by a random amount between -strength and +strength. The default 0.1 keeps a
        /// strength of 0.5 between 0.45 and 0.55.
        /// </summary>
        public float randomizationStrength;
        /// <summary>
        /// Used as the probability that a function is randomized at all. Random.value never exceeds
        /// 1, so the default 1.0 randomizes every function and 0 randomizes none.
        /// </summary>
        public float randomizationSpread;
        public List<RelationPair> relationPairs = new List<RelationPair>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SwarmDefinition"/> class.
        /// </summary>
        /// <param name="raw">The raw swarm definition form the raw scenario definition that should be parsed.</param>
        public SwarmDefinition(RawScenarioDefinition.SwarmDefinition raw)
        {
            this.swarmName = raw.swarmName;
            this.swarmColor = EditorUtility.ParseRGB(raw.swarmColor);
            this.populationSize = int.Parse(raw.populationSize);
            // Only the first parsed tuple is used and any further tuples are ignored.
            this.spawnPosition = EditorUtility.ParseNumberTuples3(raw.spawnPosition)[0];
            this.spawnRadius = float.Parse(raw.spawnRadius, CultureInfo.InvariantCulture);
            this.minimalVelocity = float.Parse(raw.minimalVelocity, CultureInfo.InvariantCulture);
            this.maximalVelocity = float.Parse(raw.maximalVelocity, CultureInfo.InvariantCulture);
            this.maximalAngularVelocity = float.Parse(raw.maximalAngularVelocity, CultureInfo.InvariantCulture);
            this.inertia = float.Parse(raw.inertia, CultureInfo.InvariantCulture);
            this.enable3DMovement = Boolean.Parse(raw.enable3DMovement);
            this.viewRange = float.Parse(raw.viewRange, CultureInfo.InvariantCulture);
            this.mentalCapacity = int.Parse(raw.mentalCapacity);
            this.prioritySelection = SwarmMemberCircuitry.ParsePriority(raw.prioritySelection);
            this.randomizationStrength = float.Parse(raw.randomizationStrength, CultureInfo.InvariantCulture);
            this.randomizationSpread = float.Parse(raw.randomizationSpread, CultureInfo.InvariantCulture);

            // Each pair is copied into this instance's own list.
            foreach(RelationPair pair in raw.relationPairs)
            {
                relationPairs.Add(new RelationPair(pair));
            }
        }

    }
}
