/// <summary>
/// The shared name of a relation and the swarmmember/swarminfluencer that uses this relation.
/// </summary>
public struct RelationPair
{
    public string swarmName;
    public string relationName;

    /// <summary>
    /// Initializes a new instance of the <see cref="RelationPair"/> class by copying an existing one.
    /// </summary>
    /// <param name="copy">The RelationPair, that should be copied.</param>
    public RelationPair(RelationPair copy)
    {
        // A struct copy constructor. Plain assignment gives the same result.
        this.swarmName = copy.swarmName;
        this.relationName = copy.relationName;
    }

}
