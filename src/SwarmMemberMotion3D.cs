/*
 * Turns a swarm member's influence vector into a velocity clamped by the inherited motion limits,
 * with all three axes kept, then moves it each act cycle by that velocity times the cycle's time
 * delta.
 */
using UnityEngine;

public class SwarmMemberMotion3D : SwarmMemberMotion
{
    public SwarmMemberMotion3D(SwarmMember linkedSwarmMember) : base(linkedSwarmMember) { }
    public SwarmMemberMotion3D(
        SwarmMember linkedSwarmMember,
        ParsedScenarioDefinition.SwarmDefinition swarmDefinition)
        : base(linkedSwarmMember, swarmDefinition) { }

    protected override Vector3 CalculateVelocityVectorExtension(Vector3 influenceVector)
    {
        Vector3 limitedVelocityVector = ApplyMotionLimits(influenceVector);
        return limitedVelocityVector;
    }

    protected override Vector3 TranslateExtension()
    {
        // Example: a velocity of (2,0,0) with ActCycleDelta 0.5 gives a translation of (1,0,0).
        Vector3 translation = VelocityVector * ActCycleDelta;
        return translation;
    }
}
