/*
 * Stateless vector helpers for the swarm code. They cover distances and squared distances between
 * points or members, difference and direction vectors, a random offset, magnitude clamping and a
 * limit on how far a direction may turn in one step.
 */
using UnityEngine;

public static class SwarmMath
{
    // - distance - //

    public static float Distance(SwarmMember from, SwarmMember to)
    {
        return Distance(from.Position, to.Position);
    }

    public static float Distance(Vector3 from, Vector3 to)
    {
        float distanceSqr = SqrDistance(from, to);
        float distance = Mathf.Sqrt(distanceSqr);

        return distance;
    }

    public static float SqrDistance(SwarmMember from, SwarmMember to)
    {
        return SqrDistance(from.Position, to.Position);
    }

    public static float SqrDistance(Vector3 from, Vector3 to)
    {
        Vector3 difference = VectorFromTo(from, to);
        float distanceSqr = difference.sqrMagnitude;

        return distanceSqr;
    }

    // - vector stuff - // 

    public static Vector3 DirectionVector(SwarmMember from, SwarmMember to)
    {
        return DirectionVector(from.Position, to.Position);
    }

    /// <summary>
    /// Coincident points return Vector3.forward instead of normalizing a zero vector.
    /// </summary>
    public static Vector3 DirectionVector(Vector3 from, Vector3 to)
    {
        if (from == to)
            return Vector3.forward;

        Vector3 direction = VectorFromTo(from, to);
        direction = direction.normalized;

        return direction;
    }

    public static Vector3 VectorFromTo(Vector3 from, Vector3 to)
    {
        // Points from 'from' to 'to', so swapping the arguments flips the sign.
        Vector3 difference = to - from;
        return difference;
    }

    public static Vector3 RandomVector(float maximumMagnitude)
    {
        // A zero maximum returns a zero offset straight away.
        if (maximumMagnitude == 0)
            return Vector3.zero;

        var randomVector = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        randomVector.Normalize();
        // After normalizing, the length is drawn between float.Epsilon and maximumMagnitude.
        randomVector *= Random.Range(float.Epsilon, maximumMagnitude);

        return randomVector;
    }

    /// <summary>
    /// Squares the bounds once and forwards them; callers that clamp often can pass precomputed
    /// squares to the five-argument overload instead.
    /// </summary>
    public static Vector3 ClampMagnitude(Vector3 vector, float minimalMagnitude, float maximalMagnitude)
    {
        float minimalMagnitudeSqr = minimalMagnitude * minimalMagnitude;
        float maximalMagnitudeSqr = maximalMagnitude * maximalMagnitude;

        return ClampMagnitude(vector, minimalMagnitude, minimalMagnitudeSqr, maximalMagnitude, maximalMagnitudeSqr);
    }

    public static Vector3 ClampMagnitude(Vector3 vector,
        float minimalMagnitude, float sqrMinimalMagnitude,
        float maximalMagnitude, float sqrMaximalMagnitude)
    {
        // Vectors shorter than the minimum are stretched to it, and vectors longer than the
        // maximum are shortened to it. A zero vector stays zero, because Unity normalizes it to
        // zero.
        if (vector.sqrMagnitude < sqrMinimalMagnitude)
        {
            vector.Normalize();
            vector *= minimalMagnitude;
        }
        else if (vector.sqrMagnitude > sqrMaximalMagnitude)
        {
            vector.Normalize();
            vector *= maximalMagnitude;
        }

        return vector;
    }

    /// <summary>
    /// Example: the former vector points along x and the new one along y, which is 90°, with a
    /// limit of 30°. The scaling factor is 30/90 = 1/3, so Slerp turns a third of the way, giving a
    /// 30° turn. Slerp also blends the two lengths.
    /// </summary>
    public static Vector3 LimitAngleChange(Vector3 formerVector, Vector3 newVector, float maximalAngleChange)
    {
        var result = newVector;

        // Make sure the new vector doesn't create too high of an angle!
        float angleChange = Vector3.Angle(formerVector, newVector);
        bool exceedsMaximalAngleChange = angleChange > maximalAngleChange;

        if (exceedsMaximalAngleChange)
        {
            // so first: relativate the angle change to get the scaling factor:
            float scalingFactor = maximalAngleChange / angleChange;

            // then: slerp the vector by this factor to obtain an allowed direction,
            // although it's maybe not the direction we really desire:
            result = Vector3.Slerp(formerVector, newVector, scalingFactor);
        }

        return result;
    }
}
