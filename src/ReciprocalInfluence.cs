using UnityEngine;

/// <summary>
/// Derived class of InfluenceFunction representing an influence, which decays with the distance according to a reciprocal
/// function, that is actual a hyperbola. For distances larger 0 with the default parameters, the influence strength slowly decays
/// with the increasing distance, similar to the decay of gravity.
/// </summary>
public class ReciprocalInfluence : InfluenceFunction
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ReciprocalInfluence"/> class.
    /// </summary>
    /// <param name="gain">The gain.</param>
    /// <param name="shift">The shift.</param>
    public ReciprocalInfluence(float gain = 1f, float shift = 0f)
    {
        Gain = gain;
        Shift = shift;
    }

    /// <summary>
    /// Gets or sets the gain.
    /// </summary>
    /// <value>The gain.</value>
    public float Gain { get; set; }

    /// <summary>
    /// Gets or sets the shift.
    /// </summary>
    /// <value>The shift.</value>
    public float Shift { get; set; }

    /// <summary>
    /// Calculates the influence force.
    /// </summary>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    /// <returns></returns>
    protected override float CalculateInfluenceForce(Vector3 from, Vector3 to)
    {
        float distance = SwarmMath.Distance(from, to);
        // Shift moves the singularity. Example: gain 1, shift 0 and distance 4 give 0.25.
        float denominator = distance - Shift;
        if (denominator <= 0) //prevent singularities
            denominator = float.Epsilon;
        float force = Gain / denominator;
        return force;
    }
}
