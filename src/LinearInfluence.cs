using UnityEngine;

/// <summary>
/// Derived class of InfluenceFunction representing an influence, which grows or shrinks with the distance according to a a linear
/// function. Starting from the zero-value any straight line can be defined by setting the slope.
/// </summary>
public class LinearInfluence : InfluenceFunction
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LinearInfluence"/> class.
    /// </summary>
    /// <param name="slope">The slope.</param>
    /// <param name="zeroAmplitude">The zero amplitude.</param>
    public LinearInfluence(float slope = 1f, float zeroAmplitude = 0)
    {
        Slope = slope;
        ZeroAmplitude = zeroAmplitude;
    }

    /// <summary>
    /// Gets or sets the slope.
    /// </summary>
    /// <value>The slope.</value>
    public float Slope { get; set; }

    /// <summary>
    /// Gets or sets the zero amplitude.
    /// </summary>
    /// <value>The zero amplitude.</value>
    public float ZeroAmplitude { get; set; }

    /// <summary>
    /// Calculates the influence force.
    /// </summary>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    /// <returns></returns>
    protected override float CalculateInfluenceForce(Vector3 from, Vector3 to)
    {
        float distance = SwarmMath.Distance(from, to);
        // Example: slope 1 and ZeroAmplitude 0 return the distance itself. With a negative slope
        // and clamping on, the force becomes zero beyond the point where this crosses zero.
        float force = ZeroAmplitude + distance * Slope;
        return force;
    }
}
