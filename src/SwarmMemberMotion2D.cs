using UnityEngine;

public class SwarmMemberMotion2D : SwarmMemberMotion
{
	private Vector3 heightOffset = new(0, 0.6f, 0);

	public SwarmMemberMotion2D(SwarmMember linkedSwarmMember) : base(linkedSwarmMember)
	{

	}

	public SwarmMemberMotion2D(SwarmMember linkedSwarmMember, ParsedScenarioDefinition.SwarmDefinition swarmDefinition) : base(linkedSwarmMember, swarmDefinition)
	{
	}

	protected override Vector3 CalculateVelocityVectorExtension(Vector3 influenceVector)
	{
		// Keeps the full speed but drops vertical direction so ground movement is not slowed by
		// vertical influence.
		FlattenVector(ref influenceVector);
		Vector3 clampedVector = ApplyMotionLimits(influenceVector);

		return clampedVector;
	}

	protected override Vector3 TranslateExtension()
	{
		Vector3 translationVector = VelocityVector * ActCycleDelta;
		Vector3 moveTo = LinkedSwarmMember.Position + translationVector;
		// Movement follows the terrain: the target is snapped to the ground and the member stays
		// heightOffset above it.
		Vector3 terrainPoint = TerrainContactPoint(moveTo);
		translationVector = terrainPoint - LinkedSwarmMember.Position;
		translationVector += heightOffset;

		return translationVector;
	}

	protected void FlattenVector(ref Vector3 vector)
	{
		float magnitude = vector.magnitude;
		vector.y = 0;
		vector.Normalize();
		vector *= magnitude;
	}

	protected Vector3 TerrainContactPoint(Vector3 from)
	{
		// Casts from far above so the ray starts over terrain even if the member has sunk below
		// it; on a miss the unsnapped point is used, less the height offset that the caller adds.
		Vector3 moveTo = new(from.x, from.y + 10000, from.z);

		if (!Physics.Raycast(moveTo, Vector3.down, out RaycastHit hit, Mathf.Infinity, LinkedSwarmMember.LinkedSwarm.LinkedSwarmManager.SwarmMapLayerMask))
		{
			return from - heightOffset;
		}

		Vector3 hitPoint = hit.point;
		
		return hitPoint;
	}
}
