/*
 * Ranks influencers relative to one reference member, either by squared distance to each
 * influencer's origin or by the squared magnitude of the vector that its influence set calculates.
 * The two Compare methods have the shape of a Comparison delegate. FindClosestInfluencers and
 * FindHighestInfluencers pick a fixed number of the best candidates without sorting the whole
 * list. They fill a working set with the first amount entries, then replace its current worst
 * entry whenever a later candidate beats it. After each replacement MinMaxInfluence finds the
 * worst entry again, with distance deciding ties.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwarmInfluencerComparer
{
    private enum MinMax
    {
        Min,
        Max      
    }

    /// <summary>
    /// Every distance and influence in this class is measured from this member.
    /// </summary>
    private SwarmMember referenceMember;

    public SwarmInfluencerComparer(SwarmMember referenceMember)
    {
        this.referenceMember = referenceMember;
    }

    /// <summary>
    /// A negative result means influencer1 exerts the weaker influence on the reference member.
    /// </summary>
    public int CompareByInfluence(SwarmInfluencer influencer1, SwarmInfluencer influencer2)
    {
        InfluenceSet influence1 = referenceMember.LinkedNexus.FindSetOf(influencer1.InfluencerID);
        InfluenceSet influence2 = referenceMember.LinkedNexus.FindSetOf(influencer2.InfluencerID);

        Vector3 position1 = influencer1.InfluenceOrigin(referenceMember);
        Vector3 position2 = influencer2.InfluenceOrigin(referenceMember);

        Vector3 influenceVector1 = influence1.Calculate(referenceMember.Position, position1);
        Vector3 influenceVector2 = influence2.Calculate(referenceMember.Position, position2);

        float influenceVectorSqrMagnitude1 = influenceVector1.sqrMagnitude;
        float influenceVectorSqrMagnitude2 = influenceVector2.sqrMagnitude;
        
        int relation = influenceVectorSqrMagnitude1.CompareTo(influenceVectorSqrMagnitude2);

        return relation;
    }

    /// <summary>
    /// A negative result means influencer1 is nearer; comparing squared distances gives the same
    /// order as comparing distances.
    /// </summary>
    public int CompareByDistance(SwarmInfluencer influencer1, SwarmInfluencer influencer2)
    {
        Vector3 position1 = influencer1.InfluenceOrigin(referenceMember);
        Vector3 position2 = influencer2.InfluenceOrigin(referenceMember);

        float sqrDistance1 = SwarmMath.VectorFromTo(referenceMember.Position, position1).sqrMagnitude;
        float sqrDistance2 = SwarmMath.VectorFromTo(referenceMember.Position, position2).sqrMagnitude;

        int relation = sqrDistance1.CompareTo(sqrDistance2);

        return relation;
    }

    /// <summary>
    /// Finds the index and value of the largest (Max) or smallest (Min) entry in
    /// influencerProperty, whose entries match influencers by index. Lists of different lengths, or
    /// empty lists, leave the index at -1 and the value at 0.
    /// </summary>
    private void MinMaxInfluence(List<SwarmInfluencer> influencers, List<float> influencerProperty, MinMax minMax, 
        out int indexOfMinMax, out float propertyOfMinMax)
    {
        indexOfMinMax = -1;
        propertyOfMinMax = 0;

        int propertyCount = influencerProperty.Count;
        int influencerCount = influencers.Count;

        if (influencerCount != propertyCount)
            return;

        if (influencerCount == 0)
            return;

        indexOfMinMax = 0;
        propertyOfMinMax = influencerProperty[0];
        SwarmInfluencer influencerOfMinMax = influencers[0];

        // A later entry replaces the current pick when its value is strictly better. On an equal
        // value, Max keeps the current pick only if the candidate is farther, and Min keeps it
        // only if the candidate is nearer. Equal distances let the later index win.
        for (var index = 1; index < influencerCount; index++)
        {
            SwarmInfluencer influencer = influencers[index];

            if (minMax == MinMax.Max && influencerProperty[index] < propertyOfMinMax)
                continue;
            if (minMax == MinMax.Min && influencerProperty[index] > propertyOfMinMax)
                continue;

            if (influencerProperty[index] == propertyOfMinMax)
            {
                if (minMax == MinMax.Max && CompareByDistance(influencer, influencerOfMinMax) > 0)
                    continue;
                if (minMax == MinMax.Min && CompareByDistance(influencer, influencerOfMinMax) < 0)
                    continue;
            }

            indexOfMinMax = index;
            propertyOfMinMax = influencerProperty[index];
            influencerOfMinMax = influencers[index];
        }
    }

    /// <summary>
    /// Returns the amount influencers nearest the reference member. An amount of zero or less gives
    /// an empty list. When the input has no more than amount entries, the input list itself is
    /// returned.
    /// </summary>
    public List<SwarmInfluencer> FindClosestInfluencers(List<SwarmInfluencer> influencers, int amount)
    {
        if (amount <= 0)
            return new List<SwarmInfluencer>();

        int influencersCount = influencers.Count;

        if (influencersCount <= amount)
            return influencers;

        List<SwarmInfluencer> closestInfluencers = new List<SwarmInfluencer>(amount);

        for (var index = 0; index < amount; index++)
            closestInfluencers.Add(influencers[index]);

        List<float> sqrDistances = SqrDistances(closestInfluencers);

        int indexOfLargest;
        float distanceOfLargest;

        // The index is valid here because the working set holds at least one entry and
        // sqrDistances has the same length.
        MinMaxInfluence(closestInfluencers, sqrDistances, MinMax.Max, out indexOfLargest, out distanceOfLargest);

        SwarmInfluencer largestInfluencer = closestInfluencers[indexOfLargest];
        
        // Example: amount 2 and squared distances [9, 4, 1]. The working set starts as [9, 4] with
        // the largest at index 0. The candidate 1 is under 9 and replaces it, giving [1, 4], and
        // the largest becomes index 1 with value 4.
        for (var index = amount; index < influencersCount; index++)
        {
            SwarmInfluencer influencer = influencers[index];
            float sqrDistance = SqrDistanceToReference(influencer);

            if (sqrDistance > distanceOfLargest)
                continue;
            // On an equal distance, a candidate with a greater influence than the current worst
            // entry is skipped, so the tie keeps the weaker influencer.
            if (sqrDistance == distanceOfLargest && CompareByInfluence(influencer, largestInfluencer) > 0)
                continue;

            // The influencer and its distance are written into the same slot, so the two lists
            // stay aligned for MinMaxInfluence.
            closestInfluencers[indexOfLargest] = influencer;
            sqrDistances[indexOfLargest] = sqrDistance;

            MinMaxInfluence(closestInfluencers, sqrDistances, MinMax.Max, out indexOfLargest, out distanceOfLargest);
            largestInfluencer = closestInfluencers[indexOfLargest];
        }

        // The result is ordered by replacement slot, not by distance.
        return closestInfluencers;
    }

    private List<float> SqrDistances(List<SwarmInfluencer> influencers)
    {
        int influencersCount = influencers.Count;

        List<float> sqrDistances = new List<float>(influencersCount);

        for (var influencerIndex = 0; influencerIndex < influencersCount; influencerIndex++)
        {
            SwarmInfluencer influencer = influencers[influencerIndex];
            float sqrDistance = SqrDistanceToReference(influencer);

            sqrDistances.Add(sqrDistance);
        }

        return sqrDistances;
    }

    private float DistanceToReference(SwarmInfluencer influencer)
    {
        float distanceSqr = SqrDistanceToReference(influencer);
        float distance = Mathf.Sqrt(distanceSqr);

        return distance;
    }

    private float SqrDistanceToReference(SwarmInfluencer influencer)
    {
        Vector3 influencerPosition = influencer.InfluenceOrigin(referenceMember);
        float sqrDistance = SwarmMath.VectorFromTo(referenceMember.Position, influencerPosition).sqrMagnitude;

        return sqrDistance;
    }

    /// <summary>
    /// Mirrors FindClosestInfluencers, but keeps the amount entries with the largest squared
    /// influence and replaces the current smallest. The empty and pass-through cases are the same.
    /// </summary>
    public List<SwarmInfluencer> FindHighestInfluencers(List<SwarmInfluencer> influencers, int amount)
    {
        if (amount <= 0)
            return new List<SwarmInfluencer>();

        int influencersCount = influencers.Count;

        if (influencersCount <= amount)
            return influencers;

        List<SwarmInfluencer> highestInfluencers = new List<SwarmInfluencer>(amount);

        for (var index = 0; index < amount; index++)
            highestInfluencers.Add(influencers[index]);

        List<float> sqrInfluences = SqrInfluences(highestInfluencers);

        int indexOfSmallest;
        float influenceOfSmallest;

        MinMaxInfluence(highestInfluencers, sqrInfluences, MinMax.Min, out indexOfSmallest, out influenceOfSmallest);

        SwarmInfluencer smallestInfluencer = highestInfluencers[indexOfSmallest];

        for (var index = amount; index < influencersCount; index++)
        {
            SwarmInfluencer influencer = influencers[index];
            float sqrInfluence = SqrInfluenceToReference(influencer);

            if (sqrInfluence < influenceOfSmallest)
                continue;
            // On an equal influence, a candidate farther away than the current smallest entry is
            // skipped.
            if (sqrInfluence == influenceOfSmallest && CompareByDistance(influencer, smallestInfluencer) > 0)
                continue;

            highestInfluencers[indexOfSmallest] = influencer;
            // Both lists are written at the same slot so they stay aligned for the next minimum
            // search.
            sqrInfluences[indexOfSmallest] = sqrInfluence;

            MinMaxInfluence(highestInfluencers, sqrInfluences, MinMax.Min, out indexOfSmallest, out influenceOfSmallest);
            smallestInfluencer = highestInfluencers[indexOfSmallest];
        }

        return highestInfluencers;
    }

    private List<float> SqrInfluences(List<SwarmInfluencer> influencers)
    {
        int influencersCount = influencers.Count;

        List<float> sqrInfluences = new List<float>(influencersCount);

        for (var influencerIndex = 0; influencerIndex < influencersCount; influencerIndex++)
        {
            SwarmInfluencer influencer = influencers[influencerIndex];
            float sqrInfluence = SqrInfluenceToReference(influencer);

            sqrInfluences.Add(sqrInfluence);
        }

        return sqrInfluences;
    }

    private float InfluenceToReference(SwarmInfluencer influencer)
    {
        float influenceSqr = SqrInfluenceToReference(influencer);
        float influence = Mathf.Sqrt(influenceSqr);

        return influence;
    }

    /// <summary>
    /// Each call looks up the influence set by the influencer's ID in the reference member's nexus,
    /// so each candidate costs one lookup and one Calculate.
    /// </summary>
    private float SqrInfluenceToReference(SwarmInfluencer influencer)
    {
        InfluenceSet influenceSet = referenceMember.LinkedNexus.FindSetOf(influencer.InfluencerID);

        Vector3 influencerPosition = influencer.InfluenceOrigin(referenceMember);
        Vector3 influence = influenceSet.Calculate(referenceMember.Position, influencerPosition);

        float sqrInfluence = influence.sqrMagnitude;

        return sqrInfluence;
    }
}
