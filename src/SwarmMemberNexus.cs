/*
 * Maps influencer IDs to InfluenceSet objects for one member. Lookups with an unknown ID fall back
 * to a set named Unknown whose attraction and repulsion are both zero constants. The scenario
 * constructor pairs each relation pair with relation definitions of the same name, then adds three
 * reserved sets: two world boundaries and HigherPurpose. An added set whose ID already exists is
 * copied into the stored object instead of replacing it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwarmMemberNexus
{
	public SwarmMember LinkedSwarmMember { get; private set; }

	/// <summary>
	/// This is the fallback returned by FindSetOf. It is also registered under its own ID.
	/// </summary>
	private InfluenceSet unknownSet = new("Unknown");
	private Dictionary<string, InfluenceSet> influenceSets = new();

	public SwarmMemberNexus(SwarmMember linkedSwarmMember)
	{
		LinkedSwarmMember = linkedSwarmMember;
		unknownSet.AttractionFunction = new ConstantInfluence(0);
		unknownSet.RepulsionFunction = new ConstantInfluence(0);
		influenceSets.Add(unknownSet.InfluencerID, unknownSet);
	}

	public SwarmMemberNexus(SwarmMember linkedSwarmMember, ParsedScenarioDefinition.ScenarioDefinition scenarioDefinition, ParsedScenarioDefinition.SwarmDefinition swarmDefinition)
	{
		LinkedSwarmMember = linkedSwarmMember;
		unknownSet.AttractionFunction = new ConstantInfluence(0);
		unknownSet.RepulsionFunction = new ConstantInfluence(0);
		influenceSets.Add(unknownSet.InfluencerID, unknownSet);

		// Every pair is checked against every definition. Duplicate names cause repeated AddSet
		// calls, and later ones are copied into the first stored set.
		foreach (RelationPair relationPair in swarmDefinition.relationPairs)
		{
			foreach (ParsedScenarioDefinition.RelationDefinition relationDefinition in scenarioDefinition.relationDefinitions)
			{
				if (relationPair.relationName == relationDefinition.relationName)
				{
					AddSet(new InfluenceSet(relationPair, relationDefinition, swarmDefinition));
				}
			}
		}

		// The reserved sets come last. If the scenario already defined one of their IDs, AddSetFor
		// returns that set and its functions are overwritten below.
		AddReservedEnvironmentSets(swarmDefinition);
	}

	protected void AddReservedEnvironmentSets(ParsedScenarioDefinition.SwarmDefinition swarmDefinition)
	{
		// This same list instance is handed to both boundary sets, and the attraction list below
		// goes to HigherPurpose.
		List<Vector2> repulsionFunction = new()
		{
			new Vector2(0, 1000),
			new Vector2(2, 10),
			new Vector2(4, 1),
			new Vector2(5, 0.5f),
			new Vector2(6, 0.1f),
			new Vector2(8, 0)
		};

		List<Vector2> attractionFunction = new()
		{
			new Vector2(5, 0),
			new Vector2(15, 10),
			new Vector2(40, 4),
			new Vector2(200, 0)
		};

		InfluenceSet worldSet2D = AddSetFor("WorldBoundary2D");

		worldSet2D.AttractionFunction = new ConstantInfluence(0);
		worldSet2D.RepulsionFunction = new PolygonInfluence(repulsionFunction);

		InfluenceSet worldSet3D = AddSetFor("WorldBoundary3D");

		worldSet3D.AttractionFunction = new ConstantInfluence(0);
		
		// The 3D boundary repels only when 3D movement is enabled. Otherwise it contributes a zero
		// constant.
		if (swarmDefinition.enable3DMovement)
		{
			worldSet3D.RepulsionFunction = new PolygonInfluence(repulsionFunction);
		}
		else
		{
			worldSet3D.RepulsionFunction = new ConstantInfluence(0);
		}

		InfluenceSet higherPurposeSet = AddSetFor("HigherPurpose");

		higherPurposeSet.AttractionFunction = new PolygonInfluence(attractionFunction);
		higherPurposeSet.RepulsionFunction = new ConstantInfluence(0);
	}

	/// <summary>
	/// An existing set is returned unchanged. A new set starts with null functions, so callers must
	/// assign both before it is used.
	/// </summary>
	public InfluenceSet AddSetFor(string influencerID)
	{
		if (influenceSets.ContainsKey(influencerID))
		{
			return influenceSets[influencerID];
		}

		InfluenceSet toAdd = new(influencerID, null, null);
		influenceSets.Add(toAdd.InfluencerID, toAdd);

		return toAdd;
	}

	public void AddSet(InfluenceSet set)
	{
		// The existing object is updated through CopyFrom, so references already handed out still
		// see the new data. A new set is stored by reference.
		if (influenceSets.ContainsKey(set.InfluencerID))
		{
			influenceSets[set.InfluencerID].CopyFrom(set);
		}
		else
		{
			influenceSets.Add(set.InfluencerID, set);
		}
	}

	public void AddSets(List<InfluenceSet> sets)
	{
		foreach (InfluenceSet set in sets)
		{
			AddSet(set);
		}
	}

	public void RemoveSetOf(string influencerID)
	{
		// Removing an absent ID does nothing.
		influenceSets.Remove(influencerID);
	}

	/// <summary>
	/// This also drops the Unknown entry, but FindSetOf still falls back to unknownSet.
	/// </summary>
	public void RemoveAllSets()
	{
		influenceSets.Clear();
	}

	/// <summary>
	/// This method never returns null.
	/// </summary>
	public InfluenceSet FindSetOf(string influencerID)
	{
		if (influenceSets.ContainsKey(influencerID))
		{
			return influenceSets[influencerID];
		}

		return unknownSet;
	}
}
