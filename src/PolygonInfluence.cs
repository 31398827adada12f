using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derived class of InfluenceFunction representing a polygon-shaped influence. The influence between two SwarmMembers is linearly interpolated between the vertices of the polygon.
/// The vertices are defined as Vector2, with the x-value defining the distance and the y-value defining the strength of influence.
/// </summary>
public class PolygonInfluence : InfluenceFunction
{
    /// <summary>
    /// firstVertex and lastVertex are cached by the Vertices setter and again after randomization.
    /// </summary>
    private int vertexCount;
    private Vector2 firstVertex;
    private Vector2 lastVertex;

    private List<Vector2> vertices;

    /// <summary>
    /// Initializes a new instance of the <see cref="PolygonInfluence"/> class.
    /// </summary>
    /// <param name="vertices">The vertices.</param>
    public PolygonInfluence(List<Vector2> vertices) : this(vertices, 0f, 0f) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="PolygonInfluence"/> class.
    /// </summary>
    /// <param name="vertices">The vertices.</param>
    /// <param name="randomizationFactor">The randomization factor.</param>
    /// <param name="randomizationProbability">The randomization probability.</param>
    public PolygonInfluence(List<Vector2> vertices, float randomizationFactor, float randomizationProbability)
    {
        Vertices = vertices; 
        RandomizeInfluenceStrength(randomizationFactor, randomizationProbability);
    }

    /// <summary>
    /// Getter-Setter of the vertices of the polygon. Upon the setter, the vertices are also sorted by increasing distance.
    /// </summary>
    /// <value>The vertices.</value>
    public List<Vector2> Vertices
    {
        get { return vertices; }
        set {
            // This copies the list before sorting, so the caller's list keeps its order. An empty
            // list throws at vertices[0].
            vertices = new List<Vector2>(value);
            vertices.Sort(delegate (Vector2 vector1, Vector2 vector2) {
                return vector1.x.CompareTo(vector2.x);
            });

            vertexCount = vertices.Count;
            firstVertex = vertices[0];
            lastVertex = vertices[vertexCount - 1];
        }
    }

    /// <summary>
    /// Calculates the influence force.
    /// </summary>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    /// <returns></returns>
    protected override float CalculateInfluenceForce(Vector3 from, Vector3 to)
    {
        float distance = SwarmMath.Distance(from, to);
        // Outside the vertex range the end strength is held constant rather than extrapolated.
        if (distance <= firstVertex.x)
            return firstVertex.y;

        if (distance >= lastVertex.x)
            return lastVertex.y;

        // Here distance lies strictly between the first and last x, so the loop below never stops
        // at index 0.
        List<Vector2> interpolationPoints = FindEnclosingVertices(distance);

        float spacingLength = interpolationPoints[1].x - interpolationPoints[0].x;
        // The Max guard prevents a division by zero when two vertices share an x. Example: the
        // Social attraction at distance 3.5, between (3, 0.35) and (4, 0.5), gives 0.425.
        float relativeSpacingPosition = (distance - interpolationPoints[0].x) / Mathf.Max(spacingLength, 0.00000001f);

        float deltaStrength = interpolationPoints[1].y - interpolationPoints[0].y;
        float result = interpolationPoints[0].y + deltaStrength * relativeSpacingPosition;

        return result;
    }

    /// <summary>
    /// Determine the vertices, which are closest to the actual distance.
    /// </summary>
    /// <param name="distance">The distance.</param>
    protected List<Vector2> FindEnclosingVertices(float distance)
    {
        List<Vector2> result = new List<Vector2>(2);
        for (int i = 0; i < vertexCount; i++)
        {
            // The first vertex with x at or above distance closes the span. The vertex before it
            // opens the span.
            if (vertices[i].x < distance)
                continue;

            result.Add(vertices[i - 1]);
            result.Add(vertices[i]);
            break;
        }
        return result;
    }

    /// <summary>
    /// Randomizes the influence strength for an individual. This is recommended since otherwise individuals exert the exact same influences, even when separated
    /// by a great distance.
    /// </summary>
    /// <param name="randomizationFactor">The randomization factor.</param>
    /// <param name="randomizationProbability">The randomization probability.</param>
    public void RandomizeInfluenceStrength(float randomizationFactor, float randomizationProbability)
    {
        // The probability is compared with Random.value in [0, 1]. A probability of 1 always
        // randomizes and 0 practically never does.
        if (Random.value > randomizationProbability)
            return;

        for (int i = 0; i < vertexCount; i++)
        {
            // The factor is drawn per vertex. Example: a factor of 0.1 scales each strength by
            // between 0.9 and 1.1. A strength of 0 stays 0.
            float factor = Random.Range(-randomizationFactor, randomizationFactor);
            float strength = Vertices[i].y + Vertices[i].y * factor;
            Vertices[i] = new Vector2(Vertices[i].x, strength);
        }

        firstVertex = vertices[0];
        lastVertex = vertices[vertexCount - 1];
    }
}
