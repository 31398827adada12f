/*
 * Base for anything that can steer a swarm member. Subclasses supply the point the influence comes
 * from. Influences returns true when the influence is omnipresent, or when that point lies within
 * the member's squared view range.
 */
using UnityEngine;

public abstract class SwarmInfluencer : MonoBehaviour
{
    public enum Volume
    {
        Inside,
        Outside,
        Surface
    }

    [SerializeField]
    protected string InfluencerId = "Unknown";

    [SerializeField]
    protected bool omniPresentInfluence = true;

    protected SwarmInfluencer() { }

    public string InfluencerID
    {
        get { return InfluencerId; }
        set { InfluencerId = value; }
    }

    public bool OmniPresentInfluence
    {
        get { return omniPresentInfluence; }
        set { omniPresentInfluence = value; }
    }

    public bool Influences(SwarmMember swarmMember)
    {
        if (OmniPresentInfluence)
            return true;

        Vector3 differenceVector = SwarmMath.VectorFromTo(InfluenceOrigin(swarmMember), swarmMember.Position);
        float sqrMagnitude = differenceVector.sqrMagnitude;

        // The check compares squared values, so no square root is needed, and a point exactly at
        // the range limit still counts.
        if (sqrMagnitude <= swarmMember.LinkedSensors.SqrViewRange)
            return true;

        return false;
    }

    public abstract Vector3 InfluenceOrigin(SwarmMember influencedMember);
}
