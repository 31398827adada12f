/*
 * Influencer whose origin is always its own position, whatever member asks. It registers with
 * EnvironmentManager in Start and draws a small sphere gizmo.
 */
using UnityEngine;

public class PointInfluencer : SwarmInfluencer
{
	// Use this for initialization
	protected void Start ()
    {
        EnvironmentManager.Instance.RegisterInfluencer(this);
        GizmoManager.Instance.GizmoSubscribers += DrawGizmos;
    }
	
    public override Vector3 InfluenceOrigin(SwarmMember influencedMember)
    {
        return transform.position;
    }

    public void DrawGizmos(GizmoManager gizmoManager)
    {
        if (!isActiveAndEnabled)
            return;

        
        gizmoManager.SetColor(Color.magenta);
        // The sphere size is fixed at 2 and does not depend on any setting.
        gizmoManager.DrawTricircleSphere(transform.position, 2f, SwarmManager.GizmoDrawGroup_EnvironmentInfluencers);
    }
}
