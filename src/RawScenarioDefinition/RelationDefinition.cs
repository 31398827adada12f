using System.Security;
using UnityEngine;

namespace RawScenarioDefinition
{
    /// <summary>
    /// A class representing the parameters of a relation in a serializable string form, which is also used by the ScenarioEditor.
    /// </summary>
    public class RelationDefinition
    {
        public string relationName = "NewRelation_1";
        /// <summary>
        /// A single vertex means a constant strength at every distance, here zero.
        /// </summary>
        public string attractionFunction = "(0, 0)";
        public string repulsionFunction = "(0, 0)";      
    }
}
