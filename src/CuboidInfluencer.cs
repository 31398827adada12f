/*
 * Works out, for one swarm member, the point on or near a box centred on this object's position
 * toward which the influence acts, with the box edges along the world axes and half of Size per
 * axis. Start runs the serialized size through the Size setter so the half-sizes exist, then
 * registers the object with EnvironmentManager and subscribes its gizmo drawing. InfluenceOrigin
 * compares the member's offset with the half-sizes per axis to tell interior from exterior points,
 * then snaps coordinates onto faces. InfluenceVolume decides whether the result stays on the face
 * or is moved close to the member.
 */
using UnityEngine;

public class CuboidInfluencer : SwarmInfluencer
{
    /// <summary>
    /// Half of Size per axis, written only by the Size setter, so it stays zero until Start or a
    /// Size assignment runs.
    /// </summary>
    private Vector3 extents;
    [SerializeField]
    private Volume influenceVolume = Volume.Surface;
    [SerializeField]
    private Vector3 size = new Vector3(40f, 40f, 40f);
    
    public Vector3 Size
    {
        get { return size;
        }
        set
        {
            size = value;
            extents = value / 2f;
        }
    }

    public Volume InfluenceVolume
    {
        get { return influenceVolume;
        }
        set { influenceVolume = value;
        }
    }

    protected void Start()
    {
        // Without this setter call extents stays zero, every sdf is at least zero, and no point
        // would ever count as interior.
        Size = size;
        EnvironmentManager.Instance.RegisterInfluencer(this);
        GizmoManager.Instance.GizmoSubscribers += DrawGizmos;
    }

    public override Vector3 InfluenceOrigin(SwarmMember influencedMember)
    {
        Vector3 connectingVector = SwarmMath.VectorFromTo(transform.position, influencedMember.Position);
        Vector3 result = influencedMember.Position;

        // Each sdf is positive when the member lies beyond that axis's face pair. Example:
        // half-size 20, member offset (5, -18, 10) gives (-15, -2, -10), an interior point nearest
        // the y faces, so the result is (5, -20, 10) relative to the centre.
        float sdfx = Mathf.Abs(connectingVector.x) - extents.x;
        float sdfy = Mathf.Abs(connectingVector.y) - extents.y;
        float sdfz = Mathf.Abs(connectingVector.z) - extents.z;
        if (sdfx < 0 && sdfy < 0 && sdfz < 0)
        {
            //interior points
            if (Mathf.Abs(sdfx) <= Mathf.Abs(sdfy) && Mathf.Abs(sdfx) <= Mathf.Abs(sdfz))
            {
                // closer to x
                if (connectingVector.x > 0)
                    result.x = transform.position.x + extents.x;
                else
                    result.x = transform.position.x - extents.x;

                // With Inside the snapped coordinate is replaced by 0.9999 of the member's own
                // offset, so on that axis the origin sits just short of the member toward the
                // centre. On ties the x faces are chosen first, then z, then y.
                if (InfluenceVolume == Volume.Inside)
                    result.x = transform.position.x + 0.9999f * connectingVector.x;
            }
            else if (Mathf.Abs(sdfz) <= Mathf.Abs(sdfx) && Mathf.Abs(sdfz) <= Mathf.Abs(sdfy))
            {
                // closer to z
                if (connectingVector.z > 0)
                    result.z = transform.position.z + extents.z;
                else
                    result.z = transform.position.z - extents.z;

                if (InfluenceVolume == Volume.Inside)
                    result.z = transform.position.z + 0.9999f * connectingVector.z;
            }
            else
            {
                //closer to y
                if (connectingVector.y > 0)
                    result.y = transform.position.y + extents.y;
                else
                    result.y = transform.position.y - extents.y;

                if (InfluenceVolume == Volume.Inside)
                    result.y = transform.position.y + 0.9999f * connectingVector.y;
            }
        }
        else
        {
            //exterior points

            if (sdfx > 0)
            {
                // Exterior: only axes that stick out are clamped to a face and the others keep the
                // member's coordinate, which gives the nearest box point. Offset (30, 5, -50) with
                // half-size 20 becomes (20, 5, -20). A point lying exactly on a face comes back
                // unchanged.
                if (connectingVector.x > 0)
                    result.x = transform.position.x + extents.x;
                else
                    result.x = transform.position.x - extents.x;
            }

            if (sdfy > 0)
            {
                if (connectingVector.y > 0)
                    result.y = transform.position.y + extents.y;
                else
                    result.y = transform.position.y - extents.y;
            }

            if (sdfz > 0)
            {
                if (connectingVector.z > 0)
                    result.z = transform.position.z + extents.z;
                else
                    result.z = transform.position.z - extents.z;
            }

            // With Outside, each protruding axis instead takes 1.0001 of the member's offset, so
            // (30, 5, -50) becomes (30.003, 5, -50.005), just beyond the member and away from the
            // box.
            if (InfluenceVolume == Volume.Outside)
            {
                if (sdfx > 0)
                    result.x = transform.position.x + 1.0001f * connectingVector.x;

                if (sdfy > 0)
                    result.y = transform.position.y + 1.0001f * connectingVector.y;

                if (sdfz > 0)
                    result.z = transform.position.z + 1.0001f * connectingVector.z;
            }

        }


        return result;
    }

    public void DrawGizmos(GizmoManager gizmoManager)
    {
        // Drawing is skipped while the component or its object is inactive, but the subscription
        // stays in place.
        if(!isActiveAndEnabled)
            return;

        gizmoManager.SetColor(Color.magenta);
        Vector3 localizedSize = this.Size;
        gizmoManager.DrawWireCube(transform.position, localizedSize, SwarmManager.GizmoDrawGroup_EnvironmentInfluencers);

    }

    

}
