using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Drives the simulation every frame: it advances swarm time, runs the dependency cycle for the
/// current partition, then runs the act cycle for all swarms.
/// </summary>
public class SwarmManager : MonoBehaviour
{
    [SerializeField]
    private LayerMask swarmMapLayerMask;

    private bool swarmsListChanged;
    private IEnumerator freezeTimer;

    public static readonly string GizmoDrawGroup_SwarmMembers = "1";
    public static readonly string GizmoDrawGroup_InfluenceLines = "2";
    public static readonly string GizmoDrawGroup_InfluenceVector = "3";
    public static readonly string GizmoDrawGroup_EnvironmentInfluencers = "4";

    public delegate void NotificationHandler();

    public NotificationHandler DependencyCycleSubscribers;
    public NotificationHandler ActCycleSubscribers;
    public NotificationHandler NotifySwarmsChange;

    /// <summary>
    /// Set in Awake, so other objects must not use Instance before this component has awoken.
    /// </summary>
    public static SwarmManager Instance { get; private set; }

    public ParsedScenarioDefinition.ScenarioDefinition RunningScenario { get; private set; }

    public SwarmLoadBalancer LoadBalancer { get; private set; }

    public List<Swarm> Swarms { get; private set; }

    public float SwarmTime { get; private set; }
    public bool TimeFreeze { get; set; }

    public float SimulationSpeed { get; set; }

    public LayerMask SwarmMapLayerMask
    {
        get { return swarmMapLayerMask; }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void NewSimulation(ParsedScenarioDefinition.ScenarioDefinition scenario)
    { 
        CancelRunningSimulation();

        RunningScenario = scenario;

        if(Swarms == null)
            Swarms = new List<Swarm>();

        // The balancer is created only once; each scenario sets its cap and enabled flag.
        if (LoadBalancer == null)
            LoadBalancer = new SwarmLoadBalancer(this, scenario.maxMemberCalculationsPerCycle, scenario.enableLoadBalancer);
        LoadBalancer.MaxMemberCalculationsPerCycle = scenario.maxMemberCalculationsPerCycle;
        LoadBalancer.EnableLoadBalancer = scenario.enableLoadBalancer;

        // Gizmo - Prepare for new simulation //

        GizmoManager.Instance.EnableDrawGroup(GizmoDrawGroup_SwarmMembers, false);
        GizmoManager.Instance.EnableDrawGroup(GizmoDrawGroup_EnvironmentInfluencers, false);
        GizmoManager.Instance.EnableDrawGroup(GizmoDrawGroup_InfluenceLines, false);
        GizmoManager.Instance.EnableDrawGroup(GizmoDrawGroup_InfluenceVector, false);

        foreach (string gizmoGroup in scenario.activeGizmoGroups)
            GizmoManager.Instance.EnableDrawGroup(gizmoGroup, true);

        foreach(var swarm in scenario.swarmDefinitions)
            new Swarm(this, scenario, swarm);

        SimulationSpeed = scenario.simulationSpeed;
        SwarmTime = 0;

        // Members compute motion but do not move until secondsToSimulationStart has passed.
        FreezeTime(scenario.secondsToSimulationStart);
    }

    public void CancelRunningSimulation()
    {
        if (RunningScenario == null)
            return;

        RunningScenario = null;

        Swarms.Clear();
        ActCycleSubscribers = null;
        // This is invoked without a null check, unlike the call in Update, so it relies on the
        // load balancer having subscribed.
        NotifySwarmsChange();
    }
  
    private void Start()
    {  
    }

    private void Update()
    {
        if (RunningScenario == null)
            return;

        InvokeSwarmCycles();

        // Registration changes made during this frame are batched into a single notification at
        // the end of the frame.
        if (swarmsListChanged)
        {
            if(NotifySwarmsChange != null)
                NotifySwarmsChange();
            swarmsListChanged = false;
        }
    }

    private void InvokeSwarmCycles()
    {
        if(!TimeFreeze)
            SwarmTime += Time.deltaTime;

        // add subscribers of swarms that need to complete their dependencies calculation now // 
        DependencyCycleSubscribers = () => { };

        var currentSwarmPartition = LoadBalancer.FetchNextCyclingPartition();

        int swarmsCount = currentSwarmPartition.Count;

        for(var i = 0; i < swarmsCount; i++)
            DependencyCycleSubscribers += currentSwarmPartition[i].SwarmDependencyCycle;

        if (DependencyCycleSubscribers != null)
            DependencyCycleSubscribers();   // dependencies cycle: allows each swarm member to gather necessary data, calculate the motion vector, etc ... //

        // Dependency calculations still run while frozen, but no member moves until the freeze
        // ends.
        if(TimeFreeze)  // DON'T MOVE THE SWARM MEMBERS DURING THE START-OFF PERIOD! //
            return;

        // enable all swarm members to move, each with the motion vector they had calculated during the dependencies cycle //
        if (ActCycleSubscribers != null)
            ActCycleSubscribers();          // act cycle: allows each swarm member to move according to the motion vector it calculated during this game frame //
    }

    public void FreezeTime(float seconds)
    {
        // A new freeze replaces any pending unfreeze, so the latest duration wins.
        if(freezeTimer != null)
            StopCoroutine(freezeTimer);

        TimeFreeze = true;

        freezeTimer = UnfreezeIn(seconds);
        StartCoroutine(freezeTimer);
    }

    private IEnumerator UnfreezeIn(float seconds)
    {
        // WaitForSeconds uses scaled game time, not SwarmTime.
        yield return new WaitForSeconds(seconds);
        TimeFreeze = false;
    }

    /// <summary>
    /// An unweighted mean of the swarm centres: a swarm of 1 member weighs as much as one of 100,
    /// and empty swarms add a zero centre.
    /// </summary>
    public Vector3 CenterOfSwarms()
    {
        var totalPositions = Vector3.zero;

        int swarmsCount = Swarms.Count;

        if (swarmsCount == 0)
            return totalPositions;

        foreach (Swarm swarm in Swarms)
            totalPositions += swarm.SwarmCenter();

        Vector3 centerPosition = totalPositions / swarmsCount;

        return centerPosition;
    }

    public int TotalSwarmMembers()
    {
        var totalSwarmMembers = 0;

        foreach (Swarm swarm in Swarms)
            totalSwarmMembers += swarm.MemberCount();

        return totalSwarmMembers;
    }

    public void RegisterSwarm(Swarm swarm)
    {
        if(Swarms.Contains(swarm))
            return;

        Swarms.Add(swarm);
        ActCycleSubscribers += swarm.SwarmActCycle;

        // notify the load balancer of a change in registered swarms //
        // actually, don't do that directly,                          //
        // wait until this game frame ends and notify then,           //
        // otherwise we might notify too often (amount number is      //
        // very probably by far greater than 1), wasting performance  //
        swarmsListChanged = true;
    }

    public void UnregisterSwarm(Swarm swarm)
    {
        Swarms.Remove(swarm);
        ActCycleSubscribers -= swarm.SwarmActCycle;

        // notify the load balancer of a change in registered swarms //
        // actually, don't do that directly,                          //
        // wait until this game frame ends and notify then,           //
        // otherwise we might notify too often (amount number is      //
        // very probably by far greater than 1), wasting performance  //
        swarmsListChanged = true;
    }
}
