/*
 * Orbits the camera around Target: a one-finger drag on the left part of the screen changes yaw x
 * and pitch y, and each LateUpdate clamps them, turns them into a rotation and places the camera
 * Distance units behind Target along it. Yaw is clamped only while InputController.camCount is 0.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour
{

	public Transform Target;
	public float Distance = 10.0f;
	public float xSpeed = 80.0f;
	public float ySpeed = 40.0f;
	public float yMinLimit;
	public float yMaxLimit = 80f;
	public float xMinLimit = -30;
	public float xMaxLimit = 30;
	
	private Touch touch;
	private float x = 0.0f;
	private float y = 0.0f;
	
	// Use this for initialization
	void Awake ()
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y + 45;
		y = angles.x + 30;
		
		// Make the rigid body not change rotation
		if (GetComponent<Rigidbody>())
			rigidbody.freezeRotation = true;
		
	}
	
	void LateUpdate ()
	{
		cameraMove();
	}
	
	void cameraMove(){
		if (Target)
		{
			if(Input.touchCount == 1){
				if(Input.GetTouch(0).phase == TouchPhase.Moved)
					if(Input.mousePosition.x < Screen.width/1.2f){
					touch = Input.GetTouch(0);
					// Deltas are scaled by the fixed timestep rather than frame time, so the turn
					// per pixel does not vary with frame rate; a 10-pixel drag with xSpeed 80 and
					// a 0.02 step adds 10*80*0.5*0.02 = 8 degrees.
					x += touch.deltaPosition.x*xSpeed * 0.5f*Time.fixedDeltaTime;
					y -= touch.deltaPosition.y * ySpeed * 0.5f*Time.fixedDeltaTime;
				}
			}
			
			if(InputController.camCount == 0)
				x = ClampAngle(x,xMinLimit,xMaxLimit);   
			y = ClampAngle(y, yMinLimit, yMaxLimit);
			
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			// Rotating (0,0,-Distance) sets the camera that far back along its own view direction
			// from Target, so it always faces Target.
			Vector3 position = rotation * new Vector3(0.0f, 0.0f, -Distance) + Target.position;

			transform.rotation = rotation;
			transform.position = position;
		}
	}
	
	private float ClampAngle(float angle, float min, float max)
	{
		// Only one turn is unwrapped before clamping, so 370 becomes 10, while 800 stays above 360
		// and is clamped to max.
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}
}
