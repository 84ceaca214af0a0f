/*
 * Chase camera: each late update eases its yaw toward the target's yaw plus CameraAngle and its
 * height toward the target's height plus height, then places itself distance units behind the
 * target along that eased yaw and looks at it.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	
	public Transform target;
	public float distance = 40;
	public float height = 15;
	public float heightDamping = 2;
	public float rotationDamping = 3;
	float wantedRotationAngle;
	float wantedHeight;
	float currentRotationAngle;
	float currentHeight;
	
	Quaternion currentRotation;
	float heightOffset = 0;
	float CameraAngle = 0;
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	
	// Update is called once per frame
	void LateUpdate () {
		
		if (!target)
			return;
		
		wantedRotationAngle = target.eulerAngles.y;
		wantedHeight = target.position.y + height;
		currentRotationAngle = transform.eulerAngles.y;
		currentHeight = transform.position.y;
		
		// Damping times deltaTime is the lerp fraction, e.g. 3 × 0.016 ≈ 0.05 of the gap closed
		// per frame at 60 fps.
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle+CameraAngle, rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight + heightOffset, heightDamping * Time.deltaTime);
		
		currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		transform.position = target.position;
		transform.position -= currentRotation * Vector3.forward * distance ;
		transform.position = new Vector3 (transform.position.x, currentHeight, transform.position.z);
		
		transform.LookAt (target);
    }
}
