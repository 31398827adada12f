/*
 * A game-object component that is one swarm member. It links itself to a swarm and builds its
 * circuitry, sensors, nexus and motion parts. It then acts as an influencer whose origin is its
 * own position and whose ID is its swarm's name. The swarm drives it through two handlers: the
 * dependency cycle calculates its velocity vector and the act cycle moves it. It also draws its
 * own gizmos.
 */
using UnityEngine;

public class SwarmMember : SwarmInfluencer
{
    public SwarmMember() { }

    public Swarm LinkedSwarm { get; private set; }
    public SwarmMemberCircuitry LinkedCircuitry { get; private set; }
    public SwarmMemberSensors LinkedSensors { get; private set; }
    public SwarmMemberNexus LinkedNexus { get; private set; }
    public SwarmMemberMotion LinkedMotion { get; private set; }

    public string MemberName { get; set; }
    public Color MemberColor { get; set; }

    public Vector3 Position
    {
        get { return transform.position; }
    }

    /// <summary>
    /// Shorter initializer that builds the parts with their single-argument constructors and always
    /// uses 3D motion.
    /// </summary>
    public void Initialize(Swarm linkedSwarm)
    {
        LinkedSwarm = linkedSwarm;
        // Registering subscribes this member to both of the swarm's cycles.
        LinkedSwarm.RegisterMember(this);

        LinkedCircuitry = new SwarmMemberCircuitry(this);
        LinkedSensors = new SwarmMemberSensors(this);
        LinkedNexus = new SwarmMemberNexus(this);
        LinkedMotion = new SwarmMemberMotion3D(this);

        // Influence sets are looked up by this ID, so all members of one swarm share the set keyed
        // by the swarm name.
        InfluencerID = linkedSwarm.SwarmName;
        // A member influences others only within their view range.
        OmniPresentInfluence = false;

        GizmoManager.Instance.GizmoSubscribers += DrawGizmos;
    }

    public void Initialize(Swarm linkedSwarm,
        ParsedScenarioDefinition.ScenarioDefinition scenarioDefinition,
        ParsedScenarioDefinition.SwarmDefinition swarmDefinition)
    {
        LinkedSwarm = linkedSwarm;
        LinkedSwarm.RegisterMember(this);

        MemberName = swarmDefinition.swarmName;
        MemberColor = swarmDefinition.swarmColor;

        LinkedCircuitry = new SwarmMemberCircuitry(this, swarmDefinition);
        LinkedSensors = new SwarmMemberSensors(this, swarmDefinition);
        LinkedNexus = new SwarmMemberNexus(this, scenarioDefinition, swarmDefinition);
        
        // The definition's flag picks 3D or 2D motion.
        if(swarmDefinition.enable3DMovement)
            LinkedMotion = new SwarmMemberMotion3D(this, swarmDefinition);
        else
            LinkedMotion = new SwarmMemberMotion2D(this, swarmDefinition);
        
        InfluencerID = linkedSwarm.SwarmName;
        OmniPresentInfluence = false;

        GizmoManager.Instance.GizmoSubscribers += DrawGizmos;
    }

    public void SwarmMemberDependencyCycle(float dependencyCycleDelta)
    {
        // Translate in the act cycle uses the latest velocity calculated here, which comes from an
        // earlier frame when the load balancer skips this member's swarm.
        LinkedMotion.CalculateVelocityVector(dependencyCycleDelta);
    }

    public void SwarmMemberActCycle(float actCycleDelta)
    {
        LinkedMotion.Translate(actCycleDelta);
    }

    // - influences - //

    public override Vector3 InfluenceOrigin(SwarmMember influencedMember)
    {
        return Position;
    }

    // - utilities - //

    public Vector3 VectorToSwarmMember(SwarmMember swarmMember)
    {
        var differenceVector = SwarmMath.VectorFromTo(Position, swarmMember.Position);
        return differenceVector;
    }

    /// <summary>
    /// The member then belongs to the new swarm and influences others under its name.
    /// </summary>
    public void SwapToSwarm(Swarm swarm)
    {
        // Unregistering from the old swarm before registering with the new one moves the cycle
        // subscriptions, so the member is never driven by both swarms at once.
        LinkedSwarm.UnregisterMember(this);
        swarm.RegisterMember(this);
        LinkedSwarm = swarm;
        InfluencerID = swarm.SwarmName;
    }

    // - gizmos - //

    public void DrawGizmos(GizmoManager gizmoManager)
    {
        Color swarmColor = LinkedSwarm.SwarmColor;
        
        // A black sphere marks a member with no prioritized influencers.
        if (LinkedCircuitry.PrioritizedInfluencers.Count == 0)
            swarmColor = Color.black;

        gizmoManager.SetColor(swarmColor);
        gizmoManager.DrawSolidSphere(Position, 1.2f, SwarmManager.GizmoDrawGroup_SwarmMembers);

        // The influence vector is normalized and scaled to length 2, so the line shows direction
        // only.
        gizmoManager.DrawLine(Position, Position + LinkedCircuitry.InfluenceVector.normalized * 2, 0.2f,
            SwarmManager.GizmoDrawGroup_InfluenceVector);

        // One line is drawn to each prioritized influencer's origin as seen from this member.
        for (var i = 0; i < LinkedCircuitry.PrioritizedInfluencers.Count; i++)
        {
            SwarmInfluencer influencer = LinkedCircuitry.PrioritizedInfluencers[i];
            gizmoManager.DrawLine(Position, influencer.InfluenceOrigin(this), 0.1f,
                SwarmManager.GizmoDrawGroup_InfluenceLines);
        }
    }
}
