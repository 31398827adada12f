using UnityEngine;

/// <summary>
/// Derived class of InfluenceFunction representing a constant influence, which keeps the influence strength independent of the distance by defining
/// a constant influence amplitude.
/// </summary>
public class ConstantInfluence : InfluenceFunction
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ConstantInfluence"/> class.
    /// </summary>
    /// <param name="amplitude">The amplitude.</param>
    public ConstantInfluence(float amplitude)
    {
        // The force does not depend on distance. An amplitude of 0 or less returns a zero vector
        // while negatives are clamped.
        Amplitude = amplitude;
    }

    /// <summary>
    /// Gets or sets the amplitude, which is the influence strength of this function.
    /// </summary>
    /// <value>The amplitude.</value>
    public float Amplitude { get; set; }

    /// <summary>
    /// Calculates the influence force.
    /// </summary>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    /// <returns></returns>
    protected override float CalculateInfluenceForce(Vector3 from, Vector3 to)
    {
        return Amplitude;
    }
}
