/*
 * Plays scenarios through the harness and inspects the live swarms and members that
 * SwarmManager.Instance holds. The tests cover spawning, the start-off freeze, movement driven by
 * relations and environment influencers, motion limits, and load-balancer partitioning. The
 * helpers read the swarms afresh on each call and reduce members to positions or distances, so
 * values captured before and after some frames can be compared. Several tests use a 5 s start-off,
 * keeping members still while influences are inspected or members are placed by hand.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Scenarios played from the main menu: the swarms spawn, wait out the start-off, and move as their
/// relations, the environment and the scenario's settings say.
/// </summary>
public class SimulationTests : Harness
{
    private static List<Swarm> Swarms
    {
        get { return SwarmManager.Instance.Swarms; }
    }

    private static Swarm Named(string name)
    {
        // Single throws when the name matches no swarm or several, so a missing or duplicated
        // swarm fails at lookup.
        return Swarms.Single(swarm => swarm.SwarmName == name);
    }

    private static Vector3[] Positions(Swarm swarm)
    {
        // ToArray copies the positions, so a snapshot does not follow members as they move.
        return swarm.Members.Select(member => member.Position).ToArray();
    }

    private static float NearestDistance(Swarm from, Swarm to)
    {
        // For each member of from, this takes the distance to its nearest member of to other than
        // itself, then the smallest of those. When from and to are the same swarm, it gives the
        // closest pair and needs at least two members.
        return from.Members.Min(member => to.Members.Where(other => other != member).Min(other => Vector3.Distance(member.Position, other.Position)));
    }

    private static float MeanDistanceToCenter(Swarm swarm)
    {
        Vector3 center = swarm.SwarmCenter();
        return swarm.Members.Average(member => Vector3.Distance(member.Position, center));
    }

    [Fact]
    public void PlaySpawnsEachSwarmWithinItsRadiusWithItsNameAndColour()
    {
        // Sharks are recoloured blue so that each swarm is seen taking the colour of its own
        // section.
        Play("Reef", TwoSwarms.Replace("Swarm Name: Shark\nSwarm Color: (1, 0, 0)", "Swarm Name: Shark\nSwarm Color: (0, 0, 1)"));

        Assert.Equal(new[] { "Fish", "Shark" }, Swarms.Select(swarm => swarm.SwarmName));
        Assert.Equal(12, Named("Fish").MemberCount());
        Assert.Equal(3, Named("Shark").MemberCount());
        Assert.All(Named("Shark").Members, member => Assert.Equal(new Color(0, 0, 1), member.MemberColor));
        Assert.All(Positions(Named("Fish")), position => Assert.InRange(position.magnitude, 0, 10));
        Assert.All(Positions(Named("Shark")), position => Assert.InRange(Vector3.Distance(position, new Vector3(0, 0, 10)), 0, 2));
    }

    [Fact]
    public void ScenarioWithAValueThatDoesNotParseStartsNothing()
    {
        Play("Broken", TwoSwarms.Replace("Population Size: 12", "Population Size: abc"));

        // A population of "abc" fails parsing, so no simulation scene loads and the Editor scene
        // stays active.
        Assert.Equal("Editor", SceneManager.GetActiveScene().name);
        Assert.Contains("\"Broken\" (on)", Do("screen"));
    }

    [Fact]
    public void MembersComputeButDoNotMoveUntilTheStartOffHasPassed()
    {
        Play("Reef", TwoSwarms);
        // The 0.5 s start-off is 30 frames at the 1/60 s step the speed test shows. About 22
        // frames in, members are still frozen; 20 more frames pass it.
        Vector3[] start = Positions(Named("Fish"));

        Do("frames 20");
        Assert.True(SwarmManager.Instance.TimeFreeze);
        Assert.Equal(start, Positions(Named("Fish")));
        // Influences are already computed during the freeze even though positions stay put.
        Assert.Contains(Named("Fish").Members, member => member.LinkedCircuitry.InfluenceVector != Vector3.zero);

        Do("frames 20");
        Assert.False(SwarmManager.Instance.TimeFreeze);
        Assert.NotEqual(start, Positions(Named("Fish")));
    }

    [Fact]
    public void SocialSwarmDrawsTogetherYetKeepsApart()
    {
        // Social attracts out to 40 units, but its repulsion, strongest at 1, lasts to 12. So ten
        // fish spread over radius 18 should cluster yet keep a gap.
        Play("School", Scenario("Terrain", 0, false, 100, 1, Swarm("Fish", 10, "(0, 0, 0)", 18, 10, true, "Fish, Social")));
        float spread = MeanDistanceToCenter(Named("Fish"));

        Do("frames 600");
        Assert.True(MeanDistanceToCenter(Named("Fish")) < spread / 2, "the school drew together");
        Assert.True(NearestDistance(Named("Fish"), Named("Fish")) > 0.5f, "the fish stay apart");
    }

    [Fact]
    public void FrightenedSwarmKeepsAwayFromTheOther()
    {
        // Sharks have maximal velocity 0 and no relations, so they stay near (0, 0, 3) and the
        // fish alone must open the distance.
        Play("Chase", Scenario("Terrain", 0, false, 100, 1,
            Swarm("Fish", 8, "(0, 0, 0)", 4, 10, true, "Shark, Frightened"),
            Swarm("Shark", 2, "(0, 0, 3)", 1, 0, true)));

        Do("frames 180");
        Assert.True(NearestDistance(Named("Fish"), Named("Shark")) > 8, "the fish fled the sharks");
    }

    [Fact]
    public void MembersSenseWithinViewRangeAndKeepAtMostTheirMentalCapacity()
    {
        // View range 15 limits what is sensed, and mental capacity 2 limits how many influencers
        // are kept.
        Play("Sight", Scenario("Aquarium", 5, false, 100, 1,
            Swarm("Fish", 6, "(0, 0, 0)", 20, 10, true, "Fish, Social"),
            Swarm("Shark", 1, "(0, 0, 0)", 0, 0, true)).Replace("View Range: 100", "View Range: 15").Replace("Mental Capacity: 4", "Mental Capacity: 2"));
        Do("frames 2");

        SwarmMember shark = Named("Shark").Members[0];
        List<SwarmInfluencer> sensed = shark.LinkedSensors.CachedInfluencers;
        List<SwarmMember> others = Named("Fish").Members.ToList();
        // Sequence equality also checks the order: sensed fish appear as the Fish swarm lists
        // them.
        Assert.Equal(others.Where(fish => Vector3.Distance(fish.Position, shark.Position) <= 15), sensed.OfType<SwarmMember>());
        // Of the environment, the active influencers: the boundaries, the floor and the obstacle, not
        // the attraction point that the right mouse button enables.
        Assert.Equal(EnvironmentManager.Instance.Influencers.Where(influencer => influencer.isActiveAndEnabled), sensed.Where(influencer => !(influencer is SwarmMember)));
        Assert.DoesNotContain(sensed, influencer => influencer.InfluencerID == "HigherPurpose");
        Assert.All(Swarms.SelectMany(swarm => swarm.Members), member => Assert.InRange(member.LinkedCircuitry.PrioritizedInfluencers.Count, 1, 2));
    }

    [Fact]
    public void ComparerKeepsTheStrongestOrTheClosestInfluencers()
    {
        Play("Line", Scenario("Aquarium", 5, false, 100, 1,
            Swarm("Fish", 1, "(0, 0, 0)", 0, 10, true, "Shark, Frightened"),
            Swarm("Shark", 4, "(0, 0, 0)", 0, 0, true)));
        SwarmMember fish = Named("Fish").Members[0];
        List<SwarmMember> sharks = Named("Shark").Members.ToList();
        for (int i = 0; i < sharks.Count; i++)
        {
            // Sharks are placed at z = 2, 5, 8 and 11 ahead of the fish at the origin. The
            // candidates are passed shuffled so that input order cannot decide the result.
            sharks[i].transform.position = new Vector3(0, 0, 2 + 3 * i);
        }
        List<SwarmInfluencer> candidates = new List<SwarmInfluencer> { sharks[3], sharks[1], sharks[0], sharks[2] };
        SwarmInfluencerComparer comparer = new SwarmInfluencerComparer(fish);

        // Sorting by z makes only the choice matter, not the return order: sharks[1] at z 5 and
        // sharks[0] at z 2.
        Assert.Equal(new SwarmInfluencer[] { sharks[1], sharks[0] }, comparer.FindClosestInfluencers(candidates, 2).OrderByDescending(member => member.InfluenceOrigin(fish).z));
        // Frightened repels the harder the nearer, so the strongest are the nearest too.
        Assert.Equal(new SwarmInfluencer[] { sharks[1], sharks[0] }, comparer.FindHighestInfluencers(candidates, 2).OrderByDescending(member => member.InfluenceOrigin(fish).z));
        // Asking for 0 gives nothing, and asking for 9 of 4 candidates gives all four.
        Assert.Empty(comparer.FindClosestInfluencers(candidates, 0));
        Assert.Equal(4, comparer.FindHighestInfluencers(candidates, 9).Count);
    }

    [Fact]
    public void NexusGivesSetsPerInfluencerAndNothingForUnknownOnes()
    {
        Play("Sets", Scenario("Terrain", 5, false, 100, 1,
            Swarm("Fish", 1, "(0, 0, 0)", 0, 10, false, "Shark, Frightened"),
            Swarm("Shark", 1, "(0, 0, 0)", 0, 10, true)));
        SwarmMemberNexus flat = Named("Fish").Members[0].LinkedNexus;
        SwarmMemberNexus deep = Named("Shark").Members[0].LinkedNexus;
        Vector3 here = Vector3.zero;

        // The influencer sits at (5, 0, 0), and a negative x pushes away from it. Frightened has
        // no attraction.
        Assert.True(flat.FindSetOf("Shark").Calculate(here, new Vector3(5, 0, 0)).x < 0, "frightened of the sharks");
        Assert.Equal(Vector3.zero, flat.FindSetOf("Nobody").Calculate(here, new Vector3(5, 0, 0)));
        // Sharks have no relation to Fish, so their set contributes nothing, as an unknown ID's
        // set does.
        Assert.Equal(Vector3.zero, deep.FindSetOf("Fish").Calculate(here, new Vector3(5, 0, 0)));
        // The reserved sets: the world boundaries push away, the 3D one only 3D members; the higher
        // purpose pulls from afar.
        Assert.True(flat.FindSetOf("WorldBoundary2D").Calculate(here, new Vector3(1, 0, 0)).x < 0);
        Assert.Equal(Vector3.zero, flat.FindSetOf("WorldBoundary3D").Calculate(here, new Vector3(1, 0, 0)));
        Assert.True(deep.FindSetOf("WorldBoundary3D").Calculate(here, new Vector3(1, 0, 0)).x < 0);
        Assert.Equal(10f, deep.FindSetOf("HigherPurpose").Calculate(here, new Vector3(15, 0, 0)).x, 3);
    }

    [Fact]
    public void MembersIn3DMoveWithinTheirTopSpeedAndTurnRate()
    {
        // The turn rate is 30 degrees per second, so at 1/60 s per frame the heading may change by
        // at most 0.5 degrees, plus a tolerance.
        Play("Drift", Scenario("Aquarium", 0, false, 100, 1, Swarm("Fish", 6, "(0, 0, 0)", 12, 4, true, "Fish, Social"))
            .Replace("Maximal Angular Velocity: 200", "Maximal Angular Velocity: 30"));
        Do("frames 5");
        SwarmMember fish = Named("Fish").Members[0];

        for (int frame = 0; frame < 60; frame++)
        {
            Vector3 velocity = fish.LinkedMotion.VelocityVector;
            Vector3 position = fish.Position;
            Do("frames 1");
            Assert.InRange(fish.LinkedMotion.VelocityVector.magnitude, 0, 4.001f);
            Assert.InRange(Vector3.Angle(velocity, fish.LinkedMotion.VelocityVector), 0, 30f / 60f + 0.01f);
            // Each frame the position advances by the new, already limited velocity times
            // Time.deltaTime.
            Assert.InRange(Vector3.Distance(position + fish.LinkedMotion.VelocityVector * Time.deltaTime, fish.Position), 0, 1e-4f);
        }
    }

    [Fact]
    public void MembersIn2DStayAboveTheFloorAndMoveAcrossIt()
    {
        Play("Field", Scenario("Terrain", 0, false, 100, 1, Swarm("Ants", 6, "(0, 0, 0)", 12, 4, false, "Ants, Social")));
        Do("frames 2");
        Vector3[] before = Positions(Named("Ants"));

        Do("frames 60");
        Vector3[] after = Positions(Named("Ants"));
        // 2D members hold a fixed height 0.6 above FloorHeight both before and after 60 frames,
        // yet still move across the floor.
        Assert.All(before.Concat(after), position => Assert.Equal(SimulationScenes.FloorHeight + 0.6f, position.y, 3));
        Assert.NotEqual(before, after);
    }

    [Fact]
    public void BoundariesKeepTheSwarmInsideAndAboveTheFloor()
    {
        // The lure lies beyond the tank's side and below its floor, and does not move.
        Play("Lure", Scenario("Terrain", 0, false, 100, 1,
            Swarm("Fish", 6, "(0, 0, 0)", 5, 10, true, "Lure, Irresistable Desire"),
            Swarm("Lure", 1, "(0, -30, 60)", 0, 0, true)));

        // Irresistable Desire attracts out to 200 units, so the fish keep pulling toward the lure.
        // The boundaries must still hold them within z -35 to 36 and between the floor and 20.
        Do("frames 600");
        Assert.All(Positions(Named("Fish")), position =>
        {
            Assert.InRange(position.z, -35, 36);
            Assert.InRange(position.y, SimulationScenes.FloorHeight, 20);
        });
    }

    [Fact]
    public void FloorAndObstacleRepelWhatComesNear()
    {
        Play("Near", Scenario("Aquarium", 5, false, 100, 1,
            Swarm("Fish", 1, "(0, 0, 0)", 0, 10, true),
            Swarm("Ants", 1, "(0, 0, 0)", 0, 10, false)));
        SwarmMember fish = Named("Fish").Members[0];
        SwarmMember ant = Named("Ants").Members[0];
        ProjectionInfluencer floor = Object.FindObjectOfType<ProjectionInfluencer>();
        SphereInfluencer obstacle = Object.FindObjectOfType<SphereInfluencer>();

        // Both members stand one unit above the floor: the floor pushes the 3D fish up and gives
        // the 2D ant nothing.
        fish.transform.position = ant.transform.position = new Vector3(0, SimulationScenes.FloorHeight + 1, 0);
        Assert.True(fish.LinkedNexus.FindSetOf(floor.InfluencerID).Calculate(fish.Position, floor.InfluenceOrigin(fish)).y > 0, "the floor pushes 3D members up");
        Assert.Equal(Vector3.zero, ant.LinkedNexus.FindSetOf(floor.InfluencerID).Calculate(ant.Position, floor.InfluenceOrigin(ant)));

        // The obstacle, moved by its SimpleTranslator, pushes a member beside it away.
        Vector3 center = obstacle.transform.position;
        Do("frames 60");
        // The obstacle moves one unit forward during the start-off freeze, so its translator does
        // not wait for it.
        Assert.InRange(Vector3.Distance(center + Vector3.forward, obstacle.transform.position), 0, 1e-3f);
        fish.transform.position = obstacle.transform.position + new Vector3(6, 0, 0);
        Assert.True(fish.LinkedNexus.FindSetOf(obstacle.InfluencerID).Calculate(fish.Position, obstacle.InfluenceOrigin(fish)).x > 0, "the obstacle pushes away");
    }

    [Fact]
    public void LoadBalancerComputesOnePartitionPerFrame()
    {
        // The limit is 10 calculations against 6, 5 and 4 members. Six with Five would be 11, so
        // the partitions are Six with Four (10) and Five alone.
        Play("Balanced", Scenario("Aquarium", 5, true, 10, 1,
            Swarm("Six", 6, "(0, 0, 0)", 10, 10, true), Swarm("Five", 5, "(0, 0, 0)", 10, 10, true), Swarm("Four", 4, "(0, 0, 0)", 10, 10, true)));
        Do("frames 2");
        List<string> computed = new List<string>();
        foreach (Swarm swarm in Swarms)
        {
            // Subscribing records a swarm's name each time it raises this event, so one frame's
            // list shows which partition ran.
            swarm.DependencyCycleSubscribers += delta => computed.Add(swarm.SwarmName);
        }

        List<string> frames = new List<string>();
        for (int frame = 0; frame < 4; frame++)
        {
            computed.Clear();
            Do("frames 1");
            frames.Add(string.Join(" ", computed));
        }
        Assert.Equal(2, frames.Distinct().Count());
        Assert.Contains("Six Four", frames);
        Assert.Contains("Five", frames);
        Assert.Equal(frames[0], frames[2]);
    }

    [Fact]
    public void WithoutTheLoadBalancerEverySwarmComputesEveryFrame()
    {
        Play("Unbalanced", Scenario("Aquarium", 5, false, 10, 1,
            Swarm("Six", 6, "(0, 0, 0)", 10, 10, true), Swarm("Five", 5, "(0, 0, 0)", 10, 10, true)));
        Do("frames 2");
        int computed = 0;
        // Without the balancer, 2 swarms over 3 frames give 6.
        Swarms.ForEach(swarm => swarm.DependencyCycleSubscribers += delta => computed++);

        Do("frames 3");
        Assert.Equal(6, computed);
    }

    [Fact]
    public void ANewSimulationStopsTheOldSwarmsAndTakesItsOwnBalancing()
    {
        Play("Free", Scenario("Aquarium", 0, false, 100, 1,
            Swarm("Six", 6, "(0, 0, 0)", 10, 10, true, "Six, Social"), Swarm("Five", 5, "(0, 0, 0)", 10, 10, true), Swarm("Four", 4, "(0, 0, 0)", 10, 10, true)));
        Do("frames 30");
        SwarmMember old = Named("Six").Members[0];
        ParsedScenarioDefinition.ScenarioDefinition balanced = SwarmManager.Instance.RunningScenario;
        balanced.enableLoadBalancer = true;
        balanced.maxMemberCalculationsPerCycle = 10;

        SwarmManager.Instance.NewSimulation(balanced);
        // The old member's position is taken after NewSimulation and must not change, so the old
        // swarms no longer move.
        Vector3 left = old.Position;
        Do("frames 2");
        int computed = 0;
        Swarms.ForEach(swarm => swarm.DependencyCycleSubscribers += delta => computed++);
        Do("frames 2");
        // The partitions [Six, Four] and [Five], one a frame.
        Assert.Equal(3, computed);
        Assert.Equal(left, old.Position);
    }

    [Fact]
    public void MemberSwappedToAnotherSwarmBelongsToItAlone()
    {
        Play("Reef", TwoSwarms);
        SwarmMember fish = Named("Fish").Members[0];

        // Swapping back must leave counts 12 and 3, so the member is never counted in both swarms.
        fish.SwapToSwarm(Named("Shark"));
        Assert.Same(Named("Shark"), fish.LinkedSwarm);
        Assert.Equal("Shark", fish.InfluencerID);
        fish.SwapToSwarm(Named("Fish"));
        Assert.Equal(new[] { 12, 3 }, Swarms.Select(swarm => swarm.MemberCount()));
        Assert.Equal("Fish", fish.InfluencerID);
    }

    [Fact]
    public void SimulationSpeedScalesHowFarMembersMove()
    {
        float[] steps = new float[2];
        for (int run = 0; run < 2; run++)
        {
            // With inertia 0 and the lure straight ahead, the fish reaches its top speed of 3
            // within 10 frames. One frame then covers 3/60 at speed 1 and 6/60 at speed 2.
            Play("Speed" + run, Scenario("Aquarium", 0, false, 100, run + 1,
                Swarm("Fish", 1, "(0, 0, -10)", 0, 3, true, "Lure, Irresistable Desire"),
                Swarm("Lure", 1, "(0, 0, 10)", 0, 0, true)).Replace("Inertia: 0.3", "Inertia: 0"));
            Do("frames 10");
            Vector3 before = Named("Fish").Members[0].Position;
            Do("frames 1");
            steps[run] = Vector3.Distance(before, Named("Fish").Members[0].Position);
            // Escape leaves the simulation so that the next run's Play starts from the main menu.
            Do("key escape", "frames 1");
        }

        Assert.Equal(3f / 60f, steps[0], 3);
        Assert.Equal(2 * 3f / 60f, steps[1], 3);
    }
}
