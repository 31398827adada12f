using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The influence functions and sets give the forces their comments state.
/// </summary>
public class InfluenceTests
{
    private static readonly Vector3 Origin = Vector3.zero;

    private static float ForceAt(InfluenceFunction function, float distance)
    {
        return function.Calculate(Origin, new Vector3(distance, 0, 0)).x;
    }

    [Fact]
    public void PolygonInterpolatesBetweenItsVerticesAndHoldsItsEnds()
    {
        // The Social attraction of the default relations.
        PolygonInfluence social = new PolygonInfluence(EditorUtility.ParseNumberTuples2("(1, 0), (2, 0.1), (3, 0.35), (4, 0.5), (5, 0.35), (40, 0)"));

        Assert.Equal(0.425f, ForceAt(social, 3.5f), 4);
        Assert.Equal(0.5f, ForceAt(social, 4f), 4);
        // Beyond the last vertex its strength holds: zero, which gives no pull at all.
        Assert.Equal(Vector3.zero, social.Calculate(Origin, new Vector3(50, 0, 0)));
        // Vertices are sorted by distance, whatever their order.
        PolygonInfluence unsorted = new PolygonInfluence(new List<Vector2> { new Vector2(10, 0), new Vector2(0, 4) });
        Assert.Equal(2f, ForceAt(unsorted, 5f), 4);
    }

    [Fact]
    public void PolygonRandomizationScalesEachStrengthWithinItsFactor()
    {
        List<Vector2> vertices = new List<Vector2> { new Vector2(0, 1), new Vector2(10, 0), new Vector2(20, 2) };
        for (int i = 0; i < 50; i++)
        {
            PolygonInfluence randomized = new PolygonInfluence(vertices, 0.1f, 1.0f);
            Assert.InRange(randomized.Vertices[0].y, 0.9f, 1.1f);
            Assert.Equal(0f, randomized.Vertices[1].y);
            // Beyond the last vertex its randomized strength holds.
            Assert.Equal(randomized.Vertices[2].y, ForceAt(randomized, 30f));
        }
        // A probability of zero leaves the strengths as given, and the caller's list keeps its values.
        Assert.Equal(1f, new PolygonInfluence(vertices, 0.5f, 0f).Vertices[0].y);
        Assert.Equal(1f, vertices[0].y);
    }

    [Fact]
    public void FunctionsGiveTheForcesTheirCommentsState()
    {
        Assert.Equal(3f, ForceAt(new ConstantInfluence(3), 7f), 4);
        Assert.Equal(2f, ForceAt(new LinearInfluence(1, 0), 2f), 4);
        Assert.Equal(Mathf.Exp(-2) * 20, ForceAt(new GaussianInfluence(20, 2), 2f), 4);
        Assert.Equal(0.25f, ForceAt(new ReciprocalInfluence(1, 0), 4f), 4);

        // The force points from the point toward the influencer and is capped.
        Vector3 pull = new ConstantInfluence(2).Calculate(Origin, new Vector3(0, 0, -5));
        Assert.Equal(new Vector3(0, 0, -2), pull);
        Assert.Equal(InfluenceFunction.MaxInfluenceValue, ForceAt(new ConstantInfluence(1e9f), 1f), 1);

        // Negative forces are clamped to nothing, unless clamping is turned off.
        LinearInfluence falling = new LinearInfluence(-1, 2);
        Assert.Equal(Vector3.zero, falling.Calculate(Origin, new Vector3(5, 0, 0)));
        falling.ClampNegativeInfluences = false;
        Assert.Equal(-3f, ForceAt(falling, 5f), 4);
    }

    [Fact]
    public void SetAddsAttractionAndSubtractsRepulsion()
    {
        InfluenceSet set = new InfluenceSet("Fish", new ConstantInfluence(3), new ConstantInfluence(1));
        Assert.Equal(new Vector3(2, 0, 0), set.Calculate(Origin, new Vector3(10, 0, 0)));

        InfluenceSet pushing = new InfluenceSet("Fish", new ConstantInfluence(0), new ConstantInfluence(1));
        Assert.Equal(new Vector3(-1, 0, 0), pushing.Calculate(Origin, new Vector3(10, 0, 0)));
    }
}
