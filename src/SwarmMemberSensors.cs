/*
 * Rebuilds the list of influencers that affect the linked member. It collects every active member
 * of every swarm the manager holds, except the linked member itself, and then every active
 * environment influencer. Each candidate is kept only if its Influences check passes for the
 * linked member. Swarm members are stored first, then environment influencers.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class SwarmMemberSensors
{
	/// <summary>
	/// The squared range has no setter of its own. It is updated only through ViewRange.
	/// </summary>
	private float sqrViewRange;
	private float viewRange;

	public SwarmMember LinkedSwarmMember { get; private set; }
	public List<SwarmInfluencer> CachedInfluencers { get; private set; }

	public float SqrViewRange
	{
		get
		{
			return sqrViewRange;
		}
	}

	public float ViewRange
	{
		get
		{
			return viewRange;
		}
		set
		{
			viewRange = value;
			sqrViewRange = value * value;
		}
	}

	public SwarmMemberSensors(SwarmMember linkedSwarmMember)
	{
		LinkedSwarmMember = linkedSwarmMember;
		CachedInfluencers = new List<SwarmInfluencer>();
		ViewRange = 100;
	}
		
	public SwarmMemberSensors(SwarmMember linkedSwarmMember, ParsedScenarioDefinition.SwarmDefinition swarmDefinition)
	{
		LinkedSwarmMember = linkedSwarmMember;
		CachedInfluencers = new List<SwarmInfluencer>();
		ViewRange = swarmDefinition.viewRange;
	}

	/// <summary>
	/// Searches all surrounding influencers and stores a reference to them in CachedInfluencers.
	/// </summary>
	public void CacheInfluencers()
	{
		// The same list instance is cleared and refilled. Holders of CachedInfluencers see the new
		// contents, and the circuitry reads it right after this call.
		CachedInfluencers.Clear();

		ReadOnlyCollection<Swarm> swarms = LinkedSwarmMember.LinkedSwarm.LinkedSwarmManager.Swarms.AsReadOnly();
		int swarmsCount = swarms.Count;

		for (int i = 0; i < swarmsCount; i++)
		{
			Swarm swarm = swarms[i];
			CacheSwarmInfluencers(swarm, CachedInfluencers);
		}

		CacheEnvironmentInfluencers(CachedInfluencers);
	}

	private void CacheSwarmInfluencers(Swarm swarm, List<SwarmInfluencer> storage)
	{
		ReadOnlyCollection<SwarmMember> members = swarm.Members;
		int membersCount = members.Count;

		for (int i = 0; i < membersCount; i++)
		{
			SwarmMember member = members[i];

			// The linked member is skipped so it never influences itself.
			if (member == LinkedSwarmMember)
			{
				continue;
			}

			// Inactive members are skipped before Influences is called.
			if (!member.isActiveAndEnabled)
			{
				continue;
			}

			if (member.Influences(LinkedSwarmMember))
			{
				storage.Add(member);
			}
		}
	}

	private void CacheEnvironmentInfluencers(List<SwarmInfluencer> storage)
	{
		// Environment influencers come from the EnvironmentManager singleton and are filtered the
		// same way, except there is no self check.
		ReadOnlyCollection<SwarmInfluencer> environmentInfluencers = EnvironmentManager.Instance.Influencers;
		int environmentInfluencersCount = environmentInfluencers.Count;

		for (int i = 0; i < environmentInfluencersCount; i++)
		{
			SwarmInfluencer influencer = environmentInfluencers[i];

			if (!influencer.isActiveAndEnabled)
			{
				continue;
			}

			if (influencer.Influences(LinkedSwarmMember))
			{
				storage.Add(influencer);
			}
		}
	}
}
