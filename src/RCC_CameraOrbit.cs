/*
 * Orbits the camera around the object tagged "Gun" using the mouse axes. LateUpdate finds the
 * target again every frame and adds to yaw and pitch. It clamps the pitch and then places the
 * camera at distance behind the target, with a small side and height offset.
 */
using UnityEngine;



public class RCC_CameraOrbit : MonoBehaviour {

	public Transform target;
	public float distance = 10f;
	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;
	
	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;
	
	float x;
	float y;
	
	void Start()
	{

		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
	} 
	
	void LateUpdate ()
	{

		target = GameObject.FindWithTag ("Gun")?.transform;
		
		if(target)
		{
			
			// Example: a Mouse X of 1 adds 250 × 0.02 = 5 degrees of yaw per frame.
			x += Input.GetAxis ("Mouse X") * xSpeed * 0.02f;
			y -= Input.GetAxis ("Mouse Y") * ySpeed * 0.02f;
			
			y = ClampAngle (y, yMinLimit,yMaxLimit);
			
			Quaternion rotation = Quaternion.Euler (y, x, 0);
			Vector3 position = (rotation * new Vector3(-0.2f, 0.2f, -distance)) + target.position;


			transform.rotation = rotation;
				transform.position = position;
		}
	}
	
	/// <summary>
	/// Wraps the angle by at most one turn, then clamps it; -380 becomes -20, which stays -20
	/// within [-20, 80].
	/// </summary>
	static float ClampAngle (float angle, float min, float max) {
		
		if(angle < -360f)
		angle += 360f;
		if(angle > 360f)
		angle -= 360f;
		return Mathf.Clamp (angle, min, max);
	}
}
