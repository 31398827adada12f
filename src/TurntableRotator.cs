/*
 * Orbits the object around TurntableOrigin like a turntable. Horizontal cursor motion turns it
 * about the world up axis, vertical motion tilts it about a horizontal axis kept sideways to the
 * view, and Zoom moves it toward or away from the origin within a distance range. Start copies the
 * serialized settings into the public properties, computes the tilt axis from the starting
 * position and clamps the distance. TurntableShift applies the horizontal turn first, so the tilt
 * uses the axis that turn has already updated.
 */
using UnityEngine;

public class TurntableRotator : MonoBehaviour
{
	[SerializeField] private bool invertRotationX;
	[SerializeField] private bool invertRotationY;
	[SerializeField] private bool invertZoomDirection;
	[SerializeField] private float minDistanceToOrigin = 2.0f;
	[SerializeField] private float maxDistanceToOrigin = 50.0f;
	[SerializeField] private float zoomSpeed = 2.0f;
	[SerializeField] private Vector3 turntableOrigin = Vector3.zero;
	private Vector3 turntableLocalXAxis;
	
	public Vector3 TurntableOrigin { get; set; }
	public bool InvertRotationX { get; set; }
	public bool InvertRotationY { get; set; }
	public bool InvertZoomDirection { get; set; }
	public float MinDistanceToOrigin { get; set; }
	public float MaxDistanceToOrigin { get; set; }
	public float ZoomSpeed { get; set; }
	
	private void Start ()
	{
		TurntableOrigin = turntableOrigin;
		InvertRotationX = invertRotationX;
		InvertRotationY = invertRotationY;
		InvertZoomDirection = invertZoomDirection;
		MinDistanceToOrigin = minDistanceToOrigin;
		MaxDistanceToOrigin = maxDistanceToOrigin;
		ZoomSpeed = zoomSpeed;
		
		if (transform.position == TurntableOrigin) {
			Debug.LogWarning("TurntableRotator, Start(): Object and rotation origin coincide!");
		}
		
		calculateTurntableLocalXAxis();
		
		Zoom(0.0f);
	}
	
	public void Zoom(float delta)
	{
		Vector3 lookDirection = SwarmMath.DirectionVector(TurntableOrigin, transform.position);
		
		if (InvertZoomDirection) {
			delta *= (-1.0f);
		}
		
		// ZoomSpeed scales each step, so a delta of 1 with the default of 2 moves by twice
		// lookDirection before the distance clamp.
		Vector3 targetDirection = lookDirection * delta * ZoomSpeed;
		
		Vector3 targetPosition = transform.position + targetDirection;
		float targetDistance = SwarmMath.Distance(targetPosition, TurntableOrigin);
		
		if (targetDistance < MinDistanceToOrigin) {
			targetPosition = TurntableOrigin + lookDirection * MinDistanceToOrigin;
		}
		else if (targetDistance > MaxDistanceToOrigin) {
			targetPosition = TurntableOrigin + lookDirection * MaxDistanceToOrigin;
		}
		
		transform.position = targetPosition;
	}
	
	private void calculateTurntableLocalXAxis()
	{
		Vector3 viewDirection = SwarmMath.VectorFromTo(transform.position, TurntableOrigin);
		
		if (viewDirection.sqrMagnitude > float.Epsilon) {
			// Turning the direction toward the origin by 90 degrees about the world up axis and
			// dropping its height gives a horizontal axis at right angles to it.
			Quaternion turning = Quaternion.Euler(0, 90, 0); 
			viewDirection = turning * viewDirection;
			
			viewDirection = new Vector3(viewDirection.x, 0, viewDirection.z);
			
			turntableLocalXAxis = viewDirection.normalized;
		}
		else {
			//Somehow viewDirection is zero. Just set turntableLocalXAxis to the right vector of camera
			turntableLocalXAxis = transform.right;
		}
	}
	
	public void TurntableShift(float currentCursorPosX, float currentCursorPosY, float lastCursorPosX, float lastCursorPosY)
	{
		RotateX(currentCursorPosX, lastCursorPosX);
		RotateY(currentCursorPosY, lastCursorPosY);
	}
	
	private void RotateX(float newX, float oldX)
	{
		// Each pixel of cursor travel is 20 × 0.02 = 0.4 degrees, so 10 pixels turn 4 degrees.
		float deltaX = (newX - oldX) * 20.0f * 0.02f;
	
		if (InvertRotationX) {
			deltaX *= (-1.0f);
		}
	
		Quaternion newrotation = Quaternion.AngleAxis(deltaX, Vector3.up); //Rotation around world's up axis
		
		Vector3 translationToCenter = SwarmMath.VectorFromTo(TurntableOrigin, Vector3.zero);
		Vector3 lastCenter = Vector3.zero;
		
		// The object is shifted by translationToCenter, its offset from world zero is rotated, and
		// the shift is undone. The turn therefore happens about the point that translationToCenter
		// carries to zero.
		transform.position += translationToCenter;
		Vector3 viewDirection = SwarmMath.VectorFromTo(lastCenter, transform.position);
		viewDirection = newrotation * viewDirection;
		viewDirection -= translationToCenter;
		
		transform.position = lastCenter;
		transform.rotation = newrotation * transform.rotation;
		// The tilt axis turns with the object, so it stays sideways to the view. RotateY leaves it
		// alone, because a rotation about an axis does not change that axis.
		turntableLocalXAxis = newrotation * turntableLocalXAxis;
		
		transform.position = viewDirection;
	}
	
	private void RotateY(float newY, float oldY)
	{
		// This is old minus new, the reverse of RotateX, so the tilt's sign is opposite to the
		// sign of the screen y change.
		float deltaY = (oldY - newY) * 20.0f * 0.02f;
		
		if (InvertRotationY) {
			deltaY *= (-1.0f);
		}
		
		Quaternion newrotation = Quaternion.AngleAxis(deltaY, turntableLocalXAxis); //Rotation around local camera's X axis
		
		Vector3 translationToCenter = SwarmMath.VectorFromTo(TurntableOrigin, Vector3.zero);
		Vector3 lastCenter = Vector3.zero;
		
		transform.position += translationToCenter;
		Vector3 viewDirection = SwarmMath.VectorFromTo(lastCenter, transform.position);
		viewDirection = newrotation * viewDirection;
		viewDirection -= translationToCenter;
		
		transform.position = lastCenter;
		transform.rotation = newrotation * transform.rotation;
		transform.position = viewDirection;
	}
}
