using UnityEngine;

/// <summary>
/// Derived class of InfluenceFunction representing an influence, which decays with the distance according to a Gaussian-like
/// function. Starting with (close to) full amplitude at a distance of 0, the influence strength falls like a bell-shaped curve with
/// the distance.
/// </summary>
public class GaussianInfluence : InfluenceFunction
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GaussianInfluence"/> class.
    /// </summary>
    /// <param name="amplitude">The amplitude.</param>
    /// <param name="widthFactor">The width factor.</param>
    public GaussianInfluence(float amplitude = 20, float widthFactor = 2f)
    {
        Amplitude = amplitude;
        WidthFactor = widthFactor;
    }

    /// <summary>
    /// Gets or sets the amplitude, which is the influence strength of this function.
    /// </summary>
    /// <value>The amplitude.</value>
    public float Amplitude { get; set; }

    /// <summary>
    /// Gets or sets the width factor, which determines how fast the influence strength decays.
    /// </summary>
    /// <value>The width factor.</value>
    public float WidthFactor { get; set; }

    /// <summary>
    /// Calculates the influence force.
    /// </summary>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    /// <returns></returns>
    protected override float CalculateInfluenceForce(Vector3 from, Vector3 to)
    {
        float distance = SwarmMath.Distance(from, to);
        // Bell curve. Example: amplitude 20, width 2 and distance 2 give exp(-2) * 20, about 2.7.
        // A larger WidthFactor makes the decay slower.
        float force = Mathf.Exp(-(distance * distance / WidthFactor)) * Amplitude;
        return force;
    }
}
