/*
 * Orbits the object around ArcballOrigin with a virtual trackball, and moves it toward or away
 * from that point within a distance range. Start copies the serialized settings into the public
 * properties that the other methods read, so editing those fields after Start has no effect.
 * ArcballShift projects the last and current cursor positions onto a sphere centred on the screen.
 * It turns their cross product and the angle between them into one rotation, and applies that
 * rotation to both the object's orientation and its offset from the origin.
 */
using UnityEngine;

public class ArcballRotator : MonoBehaviour
{
	[SerializeField] private bool useScreenDiagonalArcball;
	[SerializeField] private bool invertRotation;
	[SerializeField] private bool invertZoomDirection;
	[SerializeField] private float minDistanceToOrigin = 2.0f;
	[SerializeField] private float maxDistanceToOrigin = 50.0f;
	[SerializeField] private Vector3 arcballOrigin = Vector3.zero;
	
	public bool UseScreenDiagonalArcball { get; set; }
	public Vector3 ArcballOrigin { get; set; }
	public bool InvertRotation { get; set; }
	public bool InvertZoomDirection { get; set; }
	public float MinDistanceToOrigin { get; set; }
	public float MaxDistanceToOrigin { get; set; }
	
	private void Start ()
	{
		UseScreenDiagonalArcball = useScreenDiagonalArcball;
		ArcballOrigin = arcballOrigin;
		InvertRotation = invertRotation;
		InvertZoomDirection = invertZoomDirection;
		MinDistanceToOrigin = minDistanceToOrigin;
		MaxDistanceToOrigin = maxDistanceToOrigin;
		
		if (transform.position == ArcballOrigin) {
			Debug.LogWarning("ArcballRotator, Start(): Object and rotation origin coincide!");
		}
		
		// A zero delta moves nothing but still applies the clamp below, so a start position
		// outside the range is pulled to the nearer limit along lookDirection.
		Zoom(0.0f);
	}
	
	public void Zoom(float delta)
	{
		Vector3 lookDirection = SwarmMath.DirectionVector(ArcballOrigin, transform.position);
		
		if (InvertZoomDirection) {
			delta *= (-1.0f);
		}

		
		Vector3 targetDirection = lookDirection * delta;
		
		Vector3 targetPosition = transform.position + targetDirection;
		float targetDistance = SwarmMath.Distance(targetPosition, ArcballOrigin);
		
		// Clamping replaces the target with the origin plus lookDirection scaled by the limit.
		// With the defaults, a target 60 away becomes origin + lookDirection * 50, and a target 1
		// away becomes origin + lookDirection * 2.
		if (targetDistance < MinDistanceToOrigin) {
			targetPosition = ArcballOrigin + lookDirection * MinDistanceToOrigin;
		}
		else if (targetDistance > MaxDistanceToOrigin) {
			targetPosition = ArcballOrigin + lookDirection * MaxDistanceToOrigin;
		}
		
		transform.position = targetPosition;
	}
	
	public void ArcballShift(float currentCursorPosX, float currentCursorPosY, float lastCursorPosX, float lastCursorPosY)
	{
		Vector3 axis;
		float angle = ArcballAxisAngle(lastCursorPosX, lastCursorPosY, currentCursorPosX, currentCursorPosY, out axis);
		// ArcballAxisAngle returns radians, while Quaternion.AngleAxis takes degrees.
		angle = 180.0f * angle / Mathf.PI;
		
		if (InvertRotation) {
			angle *= -1.0f;
		}
		
		Quaternion newrotation = Quaternion.AngleAxis(angle, axis);
		
		Vector3 viewDirection = SwarmMath.VectorFromTo(ArcballOrigin, transform.position);
		viewDirection = newrotation * viewDirection;
		
		transform.position = ArcballOrigin;
		transform.rotation = newrotation * transform.rotation;
		transform.position = ArcballOrigin + viewDirection;
	}
	
	private float ArcballAxisAngle(float point1X, float point1Y, float point2X, float point2Y, out Vector3 axis)
	{
		if (Mathf.Abs(point1X - point2X) < float.Epsilon && Mathf.Abs(point1Y - point2Y) < float.Epsilon) {
			axis = Vector3.zero;
			return 0.0f;
		}
		
		Vector3 point1 = ProjectOnArcball(point1X, point1Y);
		Vector3 point2 = ProjectOnArcball(point2X, point2Y);
		
		point1.Normalize();
		point2.Normalize();
		
		axis = Vector3.Cross(point1, point2);
		
		// Rounding after normalizing can push the dot product slightly above 1, where Acos returns
		// NaN, and the Min keeps it in range.
		float angle = Mathf.Acos(Mathf.Min(1.0f, Vector3.Dot(point1, point2)));
		return angle;
	}
	
	private Vector3 ProjectOnArcball(float xCoordinate, float yCoordinate)
	{
		float width = Screen.width;
		float height = Screen.height;
		float center_x = width / 2.0f;
		float center_y = height / 2.0f;
		
		// The ball's radius is half the screen height, so on a wide screen points far to the left
		// and right get z = 0. With the diagonal option on a 1920×1080 screen the radius is about
		// 1101 and reaches exactly to the corners.
		float arcballRadius = center_y;
		if (UseScreenDiagonalArcball) {
			arcballRadius = new Vector3(width, height, 0).magnitude / 2.0f;
		}
		
		float arcballSquared = arcballRadius * arcballRadius;
		
		// Offsets run from the cursor to the centre. For example, a cursor at (960, 540) on a
		// 1920×1080 screen gives (0, 0, 540), the top of the ball.
		float deltaX = center_x - xCoordinate;
		float deltaY = center_y - yCoordinate;
		
		float deltaXSquared = deltaX * deltaX;
		float deltaYSquared = deltaY * deltaY;
		
		float z = arcballSquared - deltaXSquared - deltaYSquared;
		// Points outside the ball's circle get z = 0 and lie on its rim plane, so no square root
		// of a negative number is taken.
		if (z < 0) {
			z = 0;
		}
		else {
			z = Mathf.Sqrt(z);
		}
		
		Vector3 point = new Vector3(deltaX, deltaY, z);
		return point;
	}
}
