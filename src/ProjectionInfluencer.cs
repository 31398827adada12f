/*
 * Finds the origin by casting two rays at this object's Collider, one from the member along
 * projectionDirection and one against it, and picks a point by InfluenceVolume. Start registers
 * the object and looks up the collider, only logging when there is none.
 */
using UnityEngine;

public class ProjectionInfluencer : SwarmInfluencer
{
    private Collider raycastCollider;
    [SerializeField]
    private Volume influenceVolume = Volume.Surface;
    [SerializeField]
    private Vector3 projectionDirection = Vector3.down;
    [SerializeField]
    private bool fakeTwoDirectionalRaycast = true;

    
    protected void Start()
    {
        EnvironmentManager.Instance.RegisterInfluencer(this);

        raycastCollider = GetComponent<Collider>();
        if(raycastCollider == null)
        {
            Debug.Log("ProjectionInfluencer without collider!");
        }

        // The direction is normalized so that the 0.01 and 10000 offsets below are distances in
        // world units.
        projectionDirection = projectionDirection.normalized;
    }

    public override Vector3 InfluenceOrigin(SwarmMember influencedMember)
    {
        Ray pointToBorder = new Ray(influencedMember.Position, projectionDirection);
        Ray borderToPoint;
        if (fakeTwoDirectionalRaycast)
        {
            // The back ray starts 10000 units behind the member and points forward again, so it
            // meets the collider from the far side instead of searching backward from the member.
            borderToPoint = new Ray(influencedMember.Position + -projectionDirection * 10000f, projectionDirection);
        }
        else
        {
            borderToPoint = new Ray(influencedMember.Position, -projectionDirection);
        }
        
        RaycastHit raycastHitPointToBorder;
        RaycastHit raycastHitBorderToPoint;
        bool pointToBorderHit = raycastCollider.Raycast(pointToBorder, out raycastHitPointToBorder, float.PositiveInfinity);
        bool borderToPointHit = raycastCollider.Raycast(borderToPoint, out raycastHitBorderToPoint, float.PositiveInfinity);


        // Surface prefers the hit ahead of the member and falls back to the one behind it.
        if (influenceVolume == Volume.Surface)
        {
            if (pointToBorderHit)
                return raycastHitPointToBorder.point;

            else if (borderToPointHit)
                return raycastHitBorderToPoint.point;
        }


        // Outside: when only the back ray hits, the origin is placed 0.01 ahead of the member,
        // pushing it just beyond the member on the open side.
        if (influenceVolume == Volume.Outside)
        {
            if (pointToBorderHit)
                return raycastHitPointToBorder.point;
            else if (borderToPointHit)
                return influencedMember.Position + projectionDirection * 0.01f;
        }


        // Inside mirrors Outside: with a hit ahead, the origin is placed 0.01 behind the member.
        if (influenceVolume == Volume.Inside)
        {
            if (pointToBorderHit)
                return influencedMember.Position - projectionDirection * 0.01f;
            else if (borderToPointHit)
                return raycastHitBorderToPoint.point;
        }


        // Reached when no ray hits or the volume case returned nothing. The origin is then pushed
        // 10000 units along the direction.
        return influencedMember.Position + projectionDirection * 10000f;
    }
}
