using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The environment's influencers, in a scene built through the stand-in: they register with the
/// EnvironmentManager and answer the origin their volume mode describes.
/// </summary>
public class EnvironmentTests : IDisposable
{
    private readonly EnvironmentManager environment;

    public EnvironmentTests()
    {
        Player.Reset();
        GameObject managers = new GameObject("Managers");
        environment = managers.AddComponent<EnvironmentManager>();
        managers.AddComponent<GizmoManager>();
    }

    public void Dispose()
    {
        Player.Reset();
    }

    private static SwarmMember MemberAt(Vector3 position)
    {
        SwarmMember member = new GameObject("Member").AddComponent<SwarmMember>();
        member.transform.position = position;
        return member;
    }

    [Fact]
    public void CuboidRegistersAndAnswersPerVolumeMode()
    {
        CuboidInfluencer box = environment.SpawnCuboidInfluencer("WorldBoundary3D", Vector3.zero, new Vector3(10, 10, 10));
        Player.RunFrame();
        Assert.Contains(box, environment.Influencers);

        SwarmMember inside = MemberAt(new Vector3(4, 1, 0));
        SwarmMember outside = MemberAt(new Vector3(8, 1, 0));

        // Surface: the nearest face inside, the nearest point of the box outside.
        Assert.Equal(new Vector3(5, 1, 0), box.InfluenceOrigin(inside));
        Assert.Equal(new Vector3(5, 1, 0), box.InfluenceOrigin(outside));

        // Inside: just toward the centre from a member inside.
        box.InfluenceVolume = SwarmInfluencer.Volume.Inside;
        Assert.Equal(new Vector3(4 * 0.9999f, 1, 0), box.InfluenceOrigin(inside));

        // Outside: just beyond a member outside, on the outward side.
        box.InfluenceVolume = SwarmInfluencer.Volume.Outside;
        Assert.Equal(new Vector3(8 * 1.0001f, 1, 0), box.InfluenceOrigin(outside));
        Assert.Equal(new Vector3(5, 1, 0), box.InfluenceOrigin(inside));
    }

    [Fact]
    public void SphereAnswersPerVolumeMode()
    {
        SphereInfluencer sphere = environment.SpawnSphereInfluencer("WorldBoundary3D", Vector3.zero, 10);
        Player.RunFrame();
        Assert.Contains(sphere, environment.Influencers);

        SwarmMember inside = MemberAt(new Vector3(0, 3, 0));
        SwarmMember outside = MemberAt(new Vector3(0, 8, 0));

        Assert.Equal(new Vector3(0, 5, 0), sphere.InfluenceOrigin(inside));
        Assert.Equal(new Vector3(0, 5, 0), sphere.InfluenceOrigin(outside));

        sphere.InfluenceVolume = SwarmInfluencer.Volume.Inside;
        Assert.Equal(new Vector3(0, 3 * 0.9999f, 0), sphere.InfluenceOrigin(inside));
        Assert.Equal(new Vector3(0, 5, 0), sphere.InfluenceOrigin(outside));

        sphere.InfluenceVolume = SwarmInfluencer.Volume.Outside;
        Assert.Equal(new Vector3(0, 8 * 1.0001f, 0), sphere.InfluenceOrigin(outside));
        Assert.Equal(new Vector3(0, 5, 0), sphere.InfluenceOrigin(inside));
    }

    [Fact]
    public void ProjectionOriginIsWhereTheMemberProjectsOntoItsCollider()
    {
        GameObject floor = new GameObject("Floor");
        floor.transform.position = new Vector3(0, -0.5f, 0);
        floor.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
        ProjectionInfluencer projection = floor.AddComponent<ProjectionInfluencer>();
        Player.RunFrame();
        Assert.Contains(projection, environment.Influencers);

        // Above the floor the ray down meets its top.
        Assert.Equal(new Vector3(2, 0, 3), projection.InfluenceOrigin(MemberAt(new Vector3(2, 6, 3))));
        // Below it, the ray from far above meets its top all the same.
        Assert.Equal(new Vector3(2, 0, 3), projection.InfluenceOrigin(MemberAt(new Vector3(2, -4, 3))));
        // Beside it nothing is hit: the origin lies far down the projection.
        Assert.Equal(new Vector3(50, -9999, 0), projection.InfluenceOrigin(MemberAt(new Vector3(50, 1, 0))));
    }
}
