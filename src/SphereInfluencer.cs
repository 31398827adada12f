/*
 * Works out the origin on or around a sphere centred on this object, where SphereSize is the
 * diameter. Start runs the serialized size through the setter so the squared radius is cached,
 * then registers the object and subscribes its gizmo drawing. InfluenceVolume picks whether a
 * member on the matching side is answered with a point next to itself or with the nearest surface
 * point.
 */
using UnityEngine;

public class SphereInfluencer : SwarmInfluencer
{
    private float sqrSphereRadius;
    [SerializeField]
    private float sphereSize = 40f;
    [SerializeField]
    private Volume influenceVolume = Volume.Surface;

    public float SphereSize
    {
        get
        {
            return sphereSize;
        }
        set
        {
            sphereSize = value;
            
            // The size is a diameter: 40 gives radius 20 and a cached value of 400, which is
            // compared with squared distances to avoid a square root.
            sqrSphereRadius = ((value/2) * (value/2));
        }
    }

    public Volume InfluenceVolume
    {
        get
        {
            return influenceVolume;
        }
        set
        {
            influenceVolume = value;
        }
    }

    protected void Start()
    {
        SphereSize = sphereSize;
        EnvironmentManager.Instance.RegisterInfluencer(this);
        GizmoManager.Instance.GizmoSubscribers += DrawGizmos;
    }


    public override Vector3 InfluenceOrigin(SwarmMember influencedMember)
    {
        Vector3 connectingVector = SwarmMath.VectorFromTo(transform.position, influencedMember.Position);
        Vector3 result;

        //inside sphere
        if (InfluenceVolume == Volume.Inside && SwarmMath.SqrDistance(transform.position, influencedMember.Position) < sqrSphereRadius)
        {
            // Inside and strictly within the radius: the origin is 0.9999 of the member's offset,
            // just short of the member toward the centre.
            result = transform.position + 0.9999f * connectingVector;
        }

        //outside sphere
        else if (InfluenceVolume == Volume.Outside && SwarmMath.SqrDistance(transform.position, influencedMember.Position) > sqrSphereRadius)
        {
            // For a centre at the origin, size 40 and a member at (30, 0, 0), this gives (30.003,
            // 0, 0).
            result = transform.position + 1.0001f * connectingVector;
        }
        else
        {
            // Covers Surface, and also Inside or Outside members on the other side of the sphere:
            // the member is projected onto the surface, so (30, 0, 0) becomes (20, 0, 0).
            Vector3 direction = SwarmMath.DirectionVector(transform.position, influencedMember.Position);
            result = transform.position + direction * (SphereSize / 2f);
        }

        return result;
    }

    public void DrawGizmos(GizmoManager gizmoManager)
    {
        if (!isActiveAndEnabled)
            return;

        gizmoManager.SetColor(Color.magenta);
        gizmoManager.DrawPolySphere(transform.position, SphereSize, SwarmManager.GizmoDrawGroup_EnvironmentInfluencers);

    }
}
