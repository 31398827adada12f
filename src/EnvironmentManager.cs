/*
 * Holds the scene-wide list of swarm influencers and creates influencer objects at runtime.
 * Instance is set in Awake, and influencers call RegisterInfluencer from their own Start, so this
 * object's Awake has to run first. The Spawn methods only create the object, add the component and
 * set its ID and size. Registration happens later, when that component's Start runs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class EnvironmentManager : MonoBehaviour {
    private List<SwarmInfluencer> influencers = new List<SwarmInfluencer>();

    public static EnvironmentManager Instance
    {
        get; private set;
    }

    public ReadOnlyCollection<SwarmInfluencer> Influencers
    {
        get
        {
            // The wrapper is read-only but reads through to the live list, so later registrations
            // and removals show up in it.
            return influencers.AsReadOnly();
        }
    }

    void Awake()
    {
        // When several managers exist, the one whose Awake runs last becomes Instance.
        Instance = this;
    }

    public PointInfluencer SpawnPointInfluencer(string influencerID, Vector3 position)
    {

        GameObject influencerObject = new GameObject();
        influencerObject.transform.position = position;
        PointInfluencer influencer = influencerObject.AddComponent<PointInfluencer>();
        influencer.InfluencerID = influencerID;
        return influencer;
    }

    public SphereInfluencer SpawnSphereInfluencer(string influencerID, Vector3 position, float sphereSize)
    {
        GameObject influencerObject = new GameObject();
        influencerObject.transform.position = position;
        SphereInfluencer influencer = influencerObject.AddComponent<SphereInfluencer>();
        influencer.InfluencerID = influencerID;
        influencer.SphereSize = sphereSize;
        return influencer;
    }

    public CuboidInfluencer SpawnCuboidInfluencer(string influencerID, Vector3 position, Vector3 size)
    {
        GameObject influencerObject = new GameObject();
        influencerObject.transform.position = position;
        CuboidInfluencer influencer = influencerObject.AddComponent<CuboidInfluencer>();
        influencer.InfluencerID = influencerID;
        influencer.Size = size;
        return influencer;
    }

    public void RegisterInfluencer(SwarmInfluencer environmentInfluencer)
    {
        // Keeps each influencer in the list at most once.
        if (influencers.Contains(environmentInfluencer))
            return;

        influencers.Add(environmentInfluencer);
    }

    public void UnregisterInfluencer(SwarmInfluencer environmentInfluence)
    {
        // Does nothing when the influencer was never registered.
        influencers.Remove(environmentInfluence);
    }

}
