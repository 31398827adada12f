/*
 * Each CalculateInfluences call has the member's sensors refresh their cached influencers. It then
 * keeps up to MentalCapacity of them, ranked by influence or by distance. Finally it averages the
 * vectors that the nexus's influence sets compute for those influencers. The result is stored in
 * InfluenceVector and returned. ParsePriority turns text into a Priority value.
 */
using System.Collections.Generic;
using UnityEngine;

public enum Priority
{
	Influence,
	Distance
}

public class SwarmMemberCircuitry
{
	public SwarmMember LinkedSwarmMember { get; private set; }
	public List<SwarmInfluencer> PrioritizedInfluencers { get; private set; }
	public int MentalCapacity { get; set; }
	public Priority PrioritySelection { get; set; }
	public Vector3 InfluenceVector { get; private set; }

	public SwarmMemberCircuitry(SwarmMember linkedSwarmMember)
	{
		LinkedSwarmMember = linkedSwarmMember;
		PrioritizedInfluencers = new List<SwarmInfluencer>();
		MentalCapacity = 10;
		PrioritySelection = Priority.Influence;
	}

	public SwarmMemberCircuitry(SwarmMember linkedSwarmMember, ParsedScenarioDefinition.SwarmDefinition swarmDefinition)
	{
		LinkedSwarmMember = linkedSwarmMember;
		PrioritizedInfluencers = new List<SwarmInfluencer>();
		MentalCapacity = swarmDefinition.mentalCapacity;
		PrioritySelection = swarmDefinition.prioritySelection;
	}

	/// <summary>
	/// PrioritizedInfluencers is replaced with whatever the comparer returns. If PrioritySelection
	/// holds neither enum value, the previous list stays.
	/// </summary>
	private void PrioritizeInfluencers(List<SwarmInfluencer> influencers)
	{
		SwarmInfluencerComparer influencerComparer = new SwarmInfluencerComparer(LinkedSwarmMember);

		switch (PrioritySelection)
		{
			case Priority.Influence:
				PrioritizedInfluencers = influencerComparer.FindHighestInfluencers(influencers, MentalCapacity);
				break;
			case Priority.Distance:
				PrioritizedInfluencers = influencerComparer.FindClosestInfluencers(influencers, MentalCapacity);
				break;
		}
	}

	public Vector3 CalculateInfluences()
	{
		// The sensors must be refreshed first, because prioritization reads CachedInfluencers.
		LinkedSwarmMember.LinkedSensors.CacheInfluencers();
		PrioritizeInfluencers(LinkedSwarmMember.LinkedSensors.CachedInfluencers);

		InfluenceVector = CalculateInfluencesOf(PrioritizedInfluencers);

		return InfluenceVector;
	}

	private Vector3 CalculateInfluencesOf(List<SwarmInfluencer> influencers)
	{
		Vector3 resultVector = Vector3.zero;
		int influencersCount = influencers.Count;

		if (influencersCount == 0)
		{
			return resultVector;
		}

		// This is a squared threshold, so lengths are compared without a square root: 0.05 squared
		// is 0.0025.
		float sqrMinInfluentialVelocity = Mathf.Pow(0.05f, 2);
		int influentialCount = influencersCount;

		for (int i = 0; i < influencersCount; i++)
		{
			SwarmInfluencer influencer = influencers[i];
			// An unregistered ID gets the nexus's Unknown set rather than null.
			InfluenceSet influencerSet = LinkedSwarmMember.LinkedNexus.FindSetOf(influencer.InfluencerID);
			Vector3 influenceOrigin = influencer.InfluenceOrigin(LinkedSwarmMember);
			Vector3 singleInfluencerResult = influencerSet.Calculate(LinkedSwarmMember.Position, influenceOrigin);
			resultVector += singleInfluencerResult;

			// A weak result is still added to the sum but does not count toward the divisor. For
			// example, results (1,0,0), (0,1,0) and (0.01,0,0) give a count of 2, because 0.0001 <
			// 0.0025, so the return is (0.505,0.5,0).
			if (singleInfluencerResult.sqrMagnitude < sqrMinInfluentialVelocity)
			{
				influentialCount--;
			}
		}

		// If every result was below the threshold, Max keeps the divisor at 1 and the raw sum is
		// returned.
		return resultVector / Mathf.Max(1, influentialCount);
	}

	/// <summary>
	/// The match ignores case. Any other text, including null, yields Influence.
	/// </summary>
	public static Priority ParsePriority(string input)
	{
		if (string.Equals(input, "Influence", System.StringComparison.OrdinalIgnoreCase)) return Priority.Influence;
		if (string.Equals(input, "Distance", System.StringComparison.OrdinalIgnoreCase)) return Priority.Distance;
		return Priority.Influence;
	}
}
