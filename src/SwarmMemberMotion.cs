/*
 * This abstract base moves a swarm member in two phases. CalculateVelocityVector runs once per
 * dependency cycle: it scales the circuitry's influence vector by MaximalVelocity and lets the
 * subclass turn that into the new VelocityVector. Translate runs once per act cycle and adds the
 * subclass's offset to the transform position. Subclasses can shape their velocity with
 * ApplyMotionLimits, which clamps speed, blends by inertia and limits turning.
 */
using UnityEngine;

public abstract class SwarmMemberMotion
{
	protected abstract Vector3 CalculateVelocityVectorExtension(Vector3 influenceVector);
	protected abstract Vector3 TranslateExtension();

	private Vector3 velocityVector;
	private float sqrMinimalVelocity;
	private float minimalVelocity;
	private float sqrMaximalVelocity;
	private float maximalVelocity;
	private float inertia;

	public SwarmMember LinkedSwarmMember { get; private set; }
	protected float DependencyCycleDelta { get; private set; }
	protected float ActCycleDelta { get; private set; }
	public float MaximalAngularVelocity { get; set; }
	public Vector3 FormerVelocityVector { get; protected set; }
	/// <summary>
	/// Each assignment first moves the current value into FormerVelocityVector, so the previous
	/// velocity is kept for inertia blending.
	/// </summary>
	public Vector3 VelocityVector { get { return velocityVector; } protected set { FormerVelocityVector = velocityVector; velocityVector = value; } }
	/// <summary>
	/// The squared values are kept in step with these setters and are passed together to
	/// SwarmMath.ClampMagnitude.
	/// </summary>
	public float MinimalVelocity { get { return minimalVelocity; } set { minimalVelocity = value; sqrMinimalVelocity = value * value; } }
	public float MaximalVelocity { get { return maximalVelocity; } set { maximalVelocity = value; sqrMaximalVelocity = value * value; } }

	/// <summary>
	/// The value is clamped to the range 0 to 1, so 1.3 becomes 1 and -0.2 becomes 0.
	/// </summary>
	public float Inertia
	{
		get
		{
			return inertia;
		}
		set
		{
			inertia = value;

			if (inertia > 1)
			{
				inertia = 1;
			}
			else if (inertia < 0)
			{
				inertia = 0;
			}
		}
	}

	protected SwarmMemberMotion(SwarmMember linkedSwarmMember)
	{
		LinkedSwarmMember = linkedSwarmMember;
		Inertia = 0.5f;
		MinimalVelocity = 0f;
		MaximalVelocity = 10;
		MaximalAngularVelocity = 45;
	}

	protected SwarmMemberMotion(SwarmMember linkedSwarmMember, ParsedScenarioDefinition.SwarmDefinition swarmDefinition)
	{
		LinkedSwarmMember = linkedSwarmMember;
		MinimalVelocity = swarmDefinition.minimalVelocity;
		MaximalVelocity = swarmDefinition.maximalVelocity;
		MaximalAngularVelocity = swarmDefinition.maximalAngularVelocity;
		Inertia = swarmDefinition.inertia;
	}

	public void CalculateVelocityVector(float dependencyCycleDelta)
	{
		// The delta is stored before the subclass runs, so that ApplyMotionLimits uses this
		// cycle's delta for inertia and the angle cap.
		DependencyCycleDelta = dependencyCycleDelta;

		Vector3 influenceVector = LinkedSwarmMember.LinkedCircuitry.CalculateInfluences();
		influenceVector *= MaximalVelocity;
		VelocityVector = CalculateVelocityVectorExtension(influenceVector);
	}

	public void Translate(float actCycleDelta)
	{
		ActCycleDelta = actCycleDelta;
		LinkedSwarmMember.transform.position += TranslateExtension();
	}

	/// <summary>
	/// The order is: clamp speed, blend with FormerVelocityVector, then cap the turn away from
	/// velocityVector. The cap is MaximalAngularVelocity times the delta, for example 45 × 0.1 =
	/// 4.5.
	/// </summary>
	protected Vector3 ApplyMotionLimits(Vector3 inputVector)
	{
		Vector3 clamped = SwarmMath.ClampMagnitude(inputVector, MinimalVelocity, sqrMinimalVelocity, MaximalVelocity, sqrMaximalVelocity);
		Vector3 inert = ApplyInertia(FormerVelocityVector, clamped, DependencyCycleDelta);
		float cappedAngle = MaximalAngularVelocity * DependencyCycleDelta;
		Vector3 result = SwarmMath.LimitAngleChange(velocityVector, inert, cappedAngle);

		return result;
	}

	protected Vector3 ApplyInertia(Vector3 formerVector, Vector3 newVector, float cycleDelta)
	{
		// Raising Inertia to the delta makes the blend depend on cycle length. With inertia 0.5, a
		// delta of 1 weights old and new equally, and a delta of 2 weights them 0.25 and 0.75.
		// Inertia 1 keeps only the former vector, and Pow(0,0) gives 1.
		float compoundedInertia = Mathf.Pow(Inertia, cycleDelta);
		Vector3 inert = compoundedInertia * formerVector + (1 - compoundedInertia) * newVector;

		return inert;
	}
}
