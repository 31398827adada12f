using UnityEngine;

/// <summary>
/// Name and influences associated with a relation.
/// </summary>
public class InfluenceSet
{
    /// <summary>
    /// Initializes a new instance of the <see cref="InfluenceSet"/> class.
    /// </summary>
    public InfluenceSet()
    {
        InfluencerID = "Unknown";
        AttractionFunction = new ConstantInfluence(0f);
        RepulsionFunction = new ConstantInfluence(0f);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InfluenceSet"/> class.
    /// </summary>
    /// <param name="influencerID">The influencer ID.</param>
    public InfluenceSet(string influencerID)
    {
        InfluencerID = influencerID;
        AttractionFunction = new ConstantInfluence(0f);
        RepulsionFunction = new ConstantInfluence(0f);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InfluenceSet"/> class.
    /// </summary>
    /// <param name="influencerID">The influencer ID.</param>
    /// <param name="attractionFunction">The attraction function.</param>
    /// <param name="repulsionFunction">The repulsion function.</param>
    public InfluenceSet(string influencerID, InfluenceFunction attractionFunction, InfluenceFunction repulsionFunction)
    {
        InfluencerID = influencerID;
        AttractionFunction = attractionFunction;
        RepulsionFunction = repulsionFunction;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InfluenceSet"/> class.
    /// </summary>
    /// <param name="pair">The RelationPair, containing the names for relation and influencer.</param>
    /// <param name="relationDefinition">The relation definition, containing the actual influence functions.</param>
    public InfluenceSet(RelationPair pair, ParsedScenarioDefinition.RelationDefinition relationDefinition, ParsedScenarioDefinition.SwarmDefinition swarmDefinition)
    {
        // The ID comes from the pair's swarmName. relationName does not go into this set.
        InfluencerID = pair.swarmName;

        // Each set gets its own PolygonInfluence, so the randomization differs per instance.
        AttractionFunction = new PolygonInfluence(relationDefinition.attractionFunction, swarmDefinition.randomizationStrength, swarmDefinition.randomizationSpread);
        RepulsionFunction = new PolygonInfluence(relationDefinition.repulsionFunction, swarmDefinition.randomizationStrength, swarmDefinition.randomizationSpread);
    }

    /// <summary>
    /// Gets or sets the name of the SwarmMember or SwarmInfluencer, that uses this relation.
    /// </summary>
    /// <value>The name of the SwarmMemeber or SwarmInfluencer, that uses this relation.</value>
    public string InfluencerID { get; set; }

    /// <summary>
    /// Gets or sets the attraction function.
    /// </summary>
    /// <value>The attraction function.</value>
    public InfluenceFunction AttractionFunction { get; set; }

    /// <summary>
    /// Gets or sets the repulsion function.
    /// </summary>
    /// <value>The repulsion function.</value>
    public InfluenceFunction RepulsionFunction { get; set; }

    /// <summary>
    /// Copys another InfluenceSet by reference.
    /// </summary>
    /// <param name="copySet">The InfluenceSet, that shall be copied.</param>
    public void CopyFrom(InfluenceSet copySet)
    {
        // References are shared, so changing a function's values through one set affects the
        // other.
        InfluencerID = copySet.InfluencerID;
        AttractionFunction = copySet.AttractionFunction;
        RepulsionFunction = copySet.RepulsionFunction;
    }

    /// <summary>
    /// Calculates the 3D influence vector between two SwarmMembers, individually querying their positions. For pure SwarmMember objects influencing the repulsion-
    /// attraction-calculation, there is no need to wrap an overloaded method around it. For SwarmInfluencers, the environment calculation classes should directly use the
    /// influenceOrigin method to account for the method of calculation, depending on the classes realisation.
    /// </summary>
    /// <param name="from">SwarmMember where the influence is calculated.</param>
    /// <param name="to">SwarmMember that exerts influence onto <paramref name="from"/>.</param>
    /// <returns>3D influence vector.</returns>
    public Vector3 Calculate(SwarmMember from, SwarmMember to)
    {
        return Calculate(from.Position, to.Position);
    }

    /// <summary>
    /// Calculates the 3D influence vector between two points.
    /// </summary>
    /// <param name="from">3D Point where the influence is calculated.</param>
    /// <param name="to">3D Vector that exerts influence onto <paramref name="from"/>.</param>
    /// <returns>3D influence vector.</returns>
    public Vector3 Calculate(Vector3 from, Vector3 to)
    {
        // Attraction pulls toward to. Repulsion is subtracted, so it pushes away. The two
        // functions clamp independently before they are combined.
        Vector3 result = Vector3.zero;
        result += AttractionFunction.Calculate(from, to);
        result -= RepulsionFunction.Calculate(from, to);
        return result;
    }
}
