/*
 * Groups swarm members, spawns them from a swarm definition and passes the manager's two per-frame
 * cycles on to them. Each constructor registers the swarm with its manager first. Each spawned
 * member then registers itself back through RegisterMember, which adds its dependency and act
 * handlers to this swarm's two delegates. SwarmDependencyCycle and SwarmActCycle each turn the
 * manager's swarm time into a scaled delta since their own previous call and pass it to every
 * subscribed member. SwarmCenter averages the members' positions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class Swarm
{
    /// <summary>
    /// Swarm time at the previous call of each cycle method, both starting at zero. They are kept
    /// apart so each cycle's delta covers only the time since that same cycle last ran.
    /// </summary>
    private float timeOfLastActCycle;
    private float timeOfLastDependencyCycle;

    public delegate void NotificationHandler(float delta);

    /// <summary>
    /// Multicast delegates that RegisterMember and UnregisterMember fill with each member's
    /// handlers.
    /// </summary>
    public NotificationHandler DependencyCycleSubscribers;
    public NotificationHandler ActCycleSubscribers;

    private readonly List<SwarmMember> members = new List<SwarmMember>();

    public Swarm(SwarmManager linkedSwarmManager)
    {
        LinkedSwarmManager = linkedSwarmManager;
        // The swarm registers itself here, so creating a Swarm is enough to put it in the
        // manager's list and the result of new need not be kept.
        LinkedSwarmManager.RegisterSwarm(this);

        SwarmName = "NewSwarm";
        SwarmColor = Color.gray;
    }

    public Swarm(SwarmManager linkedSwarmManager,
        ParsedScenarioDefinition.ScenarioDefinition scenario,
        ParsedScenarioDefinition.SwarmDefinition swarmDefinition)
    {
        LinkedSwarmManager = linkedSwarmManager;
        LinkedSwarmManager.RegisterSwarm(this);

        SwarmName = swarmDefinition.swarmName;
        SwarmColor = swarmDefinition.swarmColor;

        // The returned list is discarded; the spawned members stay reachable because each one
        // registers itself into members during initialization.
        SpawnMembers(scenario, swarmDefinition);
    }

    public SwarmManager LinkedSwarmManager { get; private set; }

    public ReadOnlyCollection<SwarmMember> Members => members.AsReadOnly();

    public string SwarmName { get; set; }
    public Color SwarmColor { get; set; }

    public void SwarmDependencyCycle()
    {
        // Example: swarm time 5.0, last dependency cycle at 4.9 and simulation speed 2 give a
        // delta of 0.1 × 2 = 0.2. If this swarm is not cycled for some frames, the delta grows to
        // cover all of the skipped time.
        float deltaTime = (LinkedSwarmManager.SwarmTime - timeOfLastDependencyCycle) * LinkedSwarmManager.SimulationSpeed;
        timeOfLastDependencyCycle = LinkedSwarmManager.SwarmTime;
        // The delegate is null while no member is subscribed, so the check skips the call.
        if (DependencyCycleSubscribers != null)
            DependencyCycleSubscribers.Invoke(deltaTime);
    }

    public void SwarmActCycle()
    {
        // The act cycle keeps its own clock, so its delta does not depend on how often the
        // dependency cycle runs.
        float deltaTime = (LinkedSwarmManager.SwarmTime - timeOfLastActCycle) * LinkedSwarmManager.SimulationSpeed;
        timeOfLastActCycle = LinkedSwarmManager.SwarmTime;
        if (ActCycleSubscribers != null)
            ActCycleSubscribers.Invoke(deltaTime);
    }

    public List<SwarmMember> SpawnMembers(ParsedScenarioDefinition.ScenarioDefinition scenario,
        ParsedScenarioDefinition.SwarmDefinition definition)
    {
        // A zero or negative population spawns nothing and returns an empty list.
        if (definition.populationSize <= 0)
            return new List<SwarmMember>(0);

        List<SwarmMember> spawnedMembers = new List<SwarmMember>(definition.populationSize);

        for (var i = 0; i < definition.populationSize; i++)
        {
            SwarmMember newMember = SpawnMember(scenario, definition);
            spawnedMembers.Add(newMember);
        }

        return spawnedMembers;
    }

    public SwarmMember SpawnMember(ParsedScenarioDefinition.ScenarioDefinition scenarioDefinition,
        ParsedScenarioDefinition.SwarmDefinition swarmDefinition)
    {
        GameObject newMemberObject = new GameObject();
        SwarmMember newMember = newMemberObject.AddComponent<SwarmMember>();

        // Initialize registers the member with this swarm and subscribes it to both cycles before
        // the position below is set.
        newMember.Initialize(this, scenarioDefinition, swarmDefinition);
        
        // The offset's length is at most spawnRadius; a radius of 0 places every member exactly on
        // spawnPosition.
        Vector3 newPosition = swarmDefinition.spawnPosition + SwarmMath.RandomVector(swarmDefinition.spawnRadius);
        newMemberObject.transform.position = newPosition;

        return newMember;
    }

    public Vector3 SwarmCenter()
    {
        Vector3 totalPositions = Vector3.zero;

        int memberCount = members.Count;

        // An empty swarm returns Vector3.zero, which also avoids dividing by zero.
        if (memberCount == 0)
            return totalPositions;

        foreach (SwarmMember member in members)
            totalPositions += member.Position;

        // Example: members at (0,0,0) and (4,2,0) sum to (4,2,0); dividing by 2 gives (2,1,0).
        Vector3 centerPosition = totalPositions/memberCount;

        return centerPosition;
    }

    public int MemberCount()
    {
        return members.Count;
    }

    public void RegisterMember(SwarmMember member)
    {
        // Duplicates are ignored, so a member's handlers are never subscribed twice.
        if (members.Contains(member))
            return;

        members.Add(member);
        DependencyCycleSubscribers += member.SwarmMemberDependencyCycle;
        ActCycleSubscribers += member.SwarmMemberActCycle;
    }

    public void UnregisterMember(SwarmMember member)
    {
        // Removing a member that is not registered changes nothing, and subtracting a handler that
        // was never added leaves the delegate unchanged.
        members.Remove(member);
        DependencyCycleSubscribers -= member.SwarmMemberDependencyCycle;
        ActCycleSubscribers -= member.SwarmMemberActCycle;
    }
}
