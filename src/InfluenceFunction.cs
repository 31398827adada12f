using UnityEngine;

/// <summary>
/// Base class for all influence functions. Note, that the Calculate method is the sole entry point for calculating an influence. If pure inheriting 
/// from this class the CalculateInfluenceForce has to be overriden.
/// </summary>
public abstract class InfluenceFunction
{
    //prevent setting values too big, which results in completely distorted flock behaviour or unity freezes.
    protected static float maxInfluenceValue = 100000f;
    //influence can be set to negative numbers to span repulsion- and attractionforces by one function
    protected bool clampNegativeInfluences = true;

    /// <summary>
    /// Gets or sets the maximum influence value to prevent deformed flock behaviours or unity crashes.
    /// </summary>
    /// <value>The maximum influence value.</value>
    public static float MaxInfluenceValue
    {
        get { return maxInfluenceValue; }
        set { maxInfluenceValue = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to clamp negative influences.
    /// </summary>
    /// <value><c>true</c> if should clamp negative influence values; otherwise, <c>false</c>.</value>
    public bool ClampNegativeInfluences
    {
        get { return clampNegativeInfluences; }
        set { clampNegativeInfluences = value; }
    }

    /// <summary>
    /// Calculates the influence force.
    /// </summary>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    /// <returns></returns>
    protected abstract float CalculateInfluenceForce(Vector3 from, Vector3 to);

    /// <summary>
    /// Calculates the 3D influence vector between two SwarmMemebers, individually querying their positions. For pure SwarmMember object influencing the repulsion-
    /// attraction-calculation, there is no need to wrap an overloaded method around it. For SwarmInfluencers, the environment calculation classes should directly use the
    /// InfluenceOrigin(SwarmMember) method to account for the method of calculation, depending on the classes realisation.
    /// </summary>
    /// <param name="from">SwarmMember where the influence is calculated.</param>
    /// <param name="to">SwarmMember that exerts influence onto <paramref name="from"/>.</param>
    /// <returns>3D influence vector.</returns>
    public Vector3 Calculate(SwarmMember from, SwarmMember to)
    {
        // Only the positions are used. This is the same as calling the Vector3 overload.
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
        float influenceForce = CalculateInfluenceForce(from, to);
        // An exact zero also returns early, which skips the direction calculation.
        if (influenceForce <= 0 && ClampNegativeInfluences)
            return Vector3.zero;

        // Only the upper bound is capped. Negative values pass through when clamping is off.
        if (influenceForce > MaxInfluenceValue)
            influenceForce = MaxInfluenceValue;

        Vector3 influenceVector = CalculateInfluenceVector(from, to, influenceForce);
        return influenceVector;
    }

    /// <summary>
    /// Calculate the influence vector, based on the influenceforce. The influenceforce is calculated in the derived classes as CalculateInfluenceForce
    /// which in turn is called in the public method Calculate().
    /// </summary>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    /// <param name="influenceForce">The influence force.</param>
    /// <returns></returns>
    protected Vector3 CalculateInfluenceVector(Vector3 from, Vector3 to, float influenceForce)
    {
        // The direction points from "from" toward "to", so a positive force pulls from toward to.
        Vector3 direction = SwarmMath.DirectionVector(from, to);
        Vector3 influenceVector = direction * influenceForce;
        return influenceVector;
    }
}
