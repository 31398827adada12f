using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes that a scenario plays in, as the swarm editor's Scene dropdown names them: Aquarium, a
/// tank for 3D swarms, and Terrain, a floor for 2D swarms.
/// </summary>
public static class SimulationScenes
{
    /// <summary>
    /// The layer of the floor, which SwarmManager's swarm map mask selects.
    /// </summary>
    public const int SwarmMapLayer = 8;

    /// <summary>
    /// The floor's upper surface.
    /// </summary>
    public const float FloorHeight = -20f;

    public static void BuildAquarium()
    {
        GameObject camera = BuildCommon();
        SceneKit.Set(camera.AddComponent<TurntableRotator>(), "maxDistanceToOrigin", 80f);

        GameObject obstacle = new GameObject("Obstacle");
        obstacle.transform.position = new Vector3(0, 0, -15);
        SphereInfluencer sphere = obstacle.AddComponent<SphereInfluencer>();
        sphere.InfluencerID = "WorldBoundary3D";
        SceneKit.Set(sphere, "sphereSize", 10f);
        obstacle.AddComponent<SimpleTranslator>();
    }

    public static void BuildTerrain()
    {
        GameObject camera = BuildCommon();
        SceneKit.Set(camera.AddComponent<ArcballRotator>(), "maxDistanceToOrigin", 80f);
    }

    /// <summary>
    /// The managers, the camera, the control centre with its info field, the floor and the world
    /// boundaries; returns the camera.
    /// </summary>
    private static GameObject BuildCommon()
    {
        GameObject managers = new GameObject("SwarmManager");
        SceneKit.Set(managers.AddComponent<SwarmManager>(), "swarmMapLayerMask", (LayerMask)(1 << SwarmMapLayer));
        managers.AddComponent<EnvironmentManager>();
        managers.AddComponent<GizmoManager>();

        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.transform.position = new Vector3(0, 25, -60);
        camera.transform.rotation = Quaternion.LookRotation(-camera.transform.position);

        Canvas hud = SceneKit.Canvas("HUD");
        Text infoField = SceneKit.Text("InfoField", hud.transform, string.Empty, 10, 10, 400, 200);
        SceneKit.Set(new GameObject("ControlCenter").AddComponent<ControlCenter>(), "infoField", infoField);

        // The floor's projection repels 3D members upward; 2D members are kept on it by their motion.
        GameObject floor = new GameObject("Floor");
        floor.layer = SwarmMapLayer;
        floor.transform.position = new Vector3(0, FloorHeight - 0.5f, 0);
        floor.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        floor.AddComponent<ProjectionInfluencer>().InfluencerID = "WorldBoundary3D";

        // The 3D boundary is the tank above the floor; the 2D one reaches far above and below it, so
        // that a side, not its top or bottom, is nearest to a member on the floor.
        Boundary("WorldBoundary3D", new Vector3(0, 0, 0), new Vector3(70, 40, 70));
        Boundary("WorldBoundary2D", new Vector3(0, FloorHeight, 0), new Vector3(70, 200, 70));

        return camera;
    }

    private static void Boundary(string influencerID, Vector3 center, Vector3 size)
    {
        GameObject boundary = new GameObject(influencerID);
        boundary.transform.position = center;
        CuboidInfluencer cuboid = boundary.AddComponent<CuboidInfluencer>();
        cuboid.InfluencerID = influencerID;
        SceneKit.Set(cuboid, "size", size);
        SceneKit.Set(cuboid, "influenceVolume", SwarmInfluencer.Volume.Outside);
    }
}
