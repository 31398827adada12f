/*
 * Drives a running simulation with scripted mouse, key and frame commands, then checks scene
 * state, the camera and what the player recorded as drawn. Each test starts a scenario and sends
 * commands through Do, which returns the screen dump when asked. Between commands it reads
 * singletons such as SwarmManager, GizmoManager and EnvironmentManager. Positions and lengths are
 * compared with a tolerance, given as decimal places or a range.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The mouse and the keys in a running simulation, through ControlCenter, the camera rotators and
/// the gizmo groups.
/// </summary>
public class ControlTests : Harness
{
    /// <summary>
    /// Read anew on each access, so a copy kept in a local is a snapshot to compare with after
    /// later commands.
    /// </summary>
    private static Vector3 CameraPosition
    {
        get { return Camera.main.transform.position; }
    }

    /// <summary>
    /// Keeps the batches of the most recent frame whose GL primitive mode matches. The tests rely
    /// on members drawing as triangles, influence lines and vectors as quads, and boundaries as
    /// lines.
    /// </summary>
    private static GLBatch[] Drawn(int mode)
    {
        return Player.LastFrameDrawn.Where(batch => batch.Mode == mode).ToArray();
    }

    [Fact]
    public void InfoFieldStaysEmptyUntilAScenarioRunsThenCountsIt()
    {
        WriteScenario("Reef", TwoSwarms);
        Do("frames 2", "click Reef", "click Button_Play", "frames 1");
        Assert.Equal("Aquarium", SceneManager.GetActiveScene().name);
        // One frame after Play the Aquarium scene is active, but the info field is still empty;
        // the counts appear only after a further frame.
        Assert.Contains("InfoField: \"\"", Do("screen"));

        string shown = Do("frames 1", "screen");
        Assert.Contains("Swarms: 2 | SwarmMembers: 15 | Frames per second: 59", shown);
        Assert.Contains("Show Swarm Members: True | Show Influence Lines: False | Show Influence Vector: False | Show World Boundaries: False", shown);
    }

    [Fact]
    public void NumberKeysFlipTheGizmoGroupsAndWhatIsDrawn()
    {
        Play("Reef", TwoSwarms);
        Assert.False(GizmoManager.Instance.DrawGroupValue("never set"));
        Do("frames 1");
        // One triangle batch for each of the 15 members, since only the members group is on at
        // first.
        Assert.Equal(15, Drawn(GL.TRIANGLES).Length);
        Assert.Empty(Drawn(GL.QUADS));
        Assert.Empty(Drawn(GL.LINES));

        // Each number key flips one group, so members go off and the other three groups come on.
        string shown = Do("key 1", "key 2", "key 3", "key 4", "screen");
        Assert.Contains("Show Swarm Members: False | Show Influence Lines: True | Show Influence Vector: True | Show World Boundaries: True", shown);
        Assert.Empty(Drawn(GL.TRIANGLES));
        // One line to each of a member's prioritized influencers, and its influence vector.
        int lines = SwarmManager.Instance.Swarms.SelectMany(swarm => swarm.Members).Sum(member => member.LinkedCircuitry.PrioritizedInfluencers.Count + 1);
        Assert.Equal(lines, Drawn(GL.QUADS).Length);
        // The two world boundaries and the obstacle, in magenta.
        Assert.Equal(3, Drawn(GL.LINES).Count(batch => batch.Color.ToString() == Color.magenta.ToString()));
    }

    [Fact]
    public void SpaceFreezesAndReleasesTime()
    {
        Play("Reef", TwoSwarms);
        Do("frames 40", "key space");
        Assert.True(SwarmManager.Instance.TimeFreeze);
        Vector3 frozen = SwarmManager.Instance.Swarms[0].Members[0].Position;

        Do("frames 10");
        // Assert.Equal goes through Equals, which compares each component exactly, so the frozen
        // position must not drift at all over the ten frames.
        Assert.Equal(frozen, SwarmManager.Instance.Swarms[0].Members[0].Position);
        Do("key space", "frames 2");
        Assert.NotEqual(frozen, SwarmManager.Instance.Swarms[0].Members[0].Position);
    }

    [Fact]
    public void RightButtonHoldsTheHigherPurposeWhereTheCursorPoints()
    {
        Play("Lone", Scenario("Aquarium", 0, false, 100, 1, Swarm("Fish", 5, "(0, 0, 0)", 5, 10, true)));
        // Single throws unless exactly one point influencer has this ID.
        PointInfluencer higherPurpose = Object.FindObjectsOfType<PointInfluencer>().Single(point => point.InfluencerID == "HigherPurpose");

        // The middle of the screen looks past the origin onto the floor.
        Do("mouse 960 540", "press 1", "frames 1");
        Assert.True(higherPurpose.isActiveAndEnabled);
        Vector3 onFloor = higherPurpose.transform.position;
        // Equal to three decimal places, because the hit point lies on the floor plane.
        Assert.Equal(SimulationScenes.FloorHeight, onFloor.y, 3);
        Assert.Contains(higherPurpose, EnvironmentManager.Instance.Influencers);

        float before = Vector3.Distance(SwarmManager.Instance.CenterOfSwarms(), onFloor);
        Do("frames 120");
        // The swarms' centre must close more than 5 units of distance in 120 frames.
        Assert.True(Vector3.Distance(SwarmManager.Instance.CenterOfSwarms(), onFloor) < before - 5, "the members are drawn toward it");

        // Toward the sky nothing is hit: the point lies on the ray, nearest the swarms' centre.
        Do("mouse 960 1070", "frames 1");
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(960, 1070, 0));
        Vector3 center = SwarmManager.Instance.CenterOfSwarms();
        // The closest point on the ray to the centre, when the ray's direction has length 1: the
        // origin plus the direction times the dot product. The half-unit range allows for the
        // centre moving during the frame.
        Vector3 expected = ray.origin + ray.direction * Vector3.Dot(ray.direction, center - ray.origin);
        Assert.InRange(Vector3.Distance(expected, higherPurpose.transform.position), 0, 0.5f);

        Do("release 1", "frames 1");
        Assert.False(higherPurpose.isActiveAndEnabled);
        // Releasing also removes it from the first member's cached influencers.
        Assert.DoesNotContain(SwarmManager.Instance.Swarms[0].Members[0].LinkedSensors.CachedInfluencers, influencer => influencer == higherPurpose);
    }

    [Fact]
    public void LeftDragTurnsTheAquariumCameraAboutTheUpAxisKeepingItsDistance()
    {
        Play("Reef", TwoSwarms);
        Vector3 start = CameraPosition;

        // A 50-pixel drag to the right turns the camera 20 degrees about the up axis, as asserted
        // below, and keeps its distance and height.
        Do("mouse 900 500", "press 0", "mouse 950 500", "release 0");
        Assert.Equal(start.magnitude, CameraPosition.magnitude, 2);
        Assert.Equal(start.y, CameraPosition.y, 2);
        Assert.Equal(20f, Vector3.Angle(new Vector3(start.x, 0, start.z), new Vector3(CameraPosition.x, 0, CameraPosition.z)), 1);

        Vector3 turned = CameraPosition;
        Do("press 0", "mouse 950 550", "release 0");
        Assert.Equal(start.magnitude, CameraPosition.magnitude, 2);
        // A vertical drag tilts the camera: its height changes while its distance stays.
        Assert.NotEqual(turned.y, CameraPosition.y, 1);

        // Without a button held, the cursor only moves.
        Do("mouse 100 100");
        Assert.Equal(start.magnitude, CameraPosition.magnitude, 2);
    }

    [Fact]
    public void LeftDragTurnsTheTerrainCameraOnItsArcball()
    {
        Play("Field", Scenario("Terrain", 5, false, 100, 1, Swarm("Ants", 3, "(0, 0, 0)", 5, 4, false)));
        Vector3 start = CameraPosition;

        // The arcball keeps the distance to the origin, while this diagonal drag turns the
        // direction by more than 5 degrees.
        Do("mouse 900 500", "press 0", "mouse 1000 560", "release 0");
        Assert.Equal(start.magnitude, CameraPosition.magnitude, 2);
        Assert.True(Vector3.Angle(start, CameraPosition) > 5, "the camera turned");

        // Inverted, plus zooms out to the limit on the same side of the origin.
        Vector3 turned = CameraPosition;
        Camera.main.GetComponent<ArcballRotator>().InvertZoomDirection = true;
        Do("hold = 100");
        // 80 is the far limit. The angle check shows that the zoom moved along the line through
        // the origin without turning.
        Assert.Equal(80f, CameraPosition.magnitude, 2);
        Assert.InRange(Vector3.Angle(turned, CameraPosition), 0, 0.1f);
    }

    [Fact]
    public void ScrollAndPlusOrMinusZoomWithinTheLimits()
    {
        Play("Reef", TwoSwarms);
        float start = CameraPosition.magnitude;

        Do("scroll 1");
        // Going by the assertions, one scroll step moves 4 units and each held step of plus or
        // minus moves 2: 10 steps give −20 and 5 steps give +10.
        Assert.Equal(start - 4, CameraPosition.magnitude, 2);
        Do("hold + 10");
        Assert.Equal(start - 4 - 20, CameraPosition.magnitude, 2);
        Do("hold - 5");
        Assert.Equal(start - 4 - 20 + 10, CameraPosition.magnitude, 2);

        Do("hold = 100");
        // Holding = for 100 steps stops at the near limit of 2, and holding keypad minus for 200
        // steps stops at the far limit of 80.
        Assert.Equal(2f, CameraPosition.magnitude, 2);
        Do("hold [-] 200");
        Assert.Equal(80f, CameraPosition.magnitude, 2);

        // Inverted, minus zooms in to the limit on the same side of the origin.
        Vector3 far = CameraPosition;
        Camera.main.GetComponent<TurntableRotator>().InvertZoomDirection = true;
        Do("hold [-] 100");
        Assert.Equal(2f, CameraPosition.magnitude, 2);
        Assert.InRange(Vector3.Angle(far, CameraPosition), 0, 0.1f);
    }

    [Fact]
    public void EscapeReturnsToTheMainMenuKeepingOneApplication()
    {
        Play("Reef", TwoSwarms);
        LiquidSwarmApplication application = LiquidSwarmApplication.Instance;

        // Escape loads the Editor scene with the file list showing Reef again. The application
        // singleton outlives the scene change without being duplicated.
        string menu = Do("key escape", "frames 1", "screen");
        Assert.Equal("Editor", SceneManager.GetActiveScene().name);
        Assert.Contains("\"Reef\"", menu);
        Assert.Same(application, LiquidSwarmApplication.Instance);
        Assert.Single(Object.FindObjectsOfType<LiquidSwarmApplication>());
    }
}
