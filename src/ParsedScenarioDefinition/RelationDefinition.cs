using System.Security;
using System.Collections.Generic;
using UnityEngine;

namespace ParsedScenarioDefinition
{
    /// <summary>
    /// A class representing the parameters of a relation in a primitive form for easy access by the ScenarioExecutionCommand.
    /// </summary>
    public class RelationDefinition
    {
        public string relationName;
        public List<Vector2> attractionFunction;
        public List<Vector2> repulsionFunction;

        /// <summary>
        /// Initializes a new instance of the <see cref="RelationDefinition"/> class.
        /// </summary>
        /// <param name="raw">The raw relation definition form the raw scenario definition that should be parsed.</param>
        public RelationDefinition(RawScenarioDefinition.RelationDefinition raw)
        {
            this.relationName = raw.relationName;
            // Each tuple is read as (distance, strength) for PolygonInfluence.
            this.attractionFunction = EditorUtility.ParseNumberTuples2(raw.attractionFunction);
            this.repulsionFunction = EditorUtility.ParseNumberTuples2(raw.repulsionFunction);
        }
    }
}
