using UnityEngine;

/// <summary>
/// Top-down follow camera. It offsets the view by the target's velocity and by the cursor's ground
/// point.
/// </summary>
public class SmoothFollow : MonoBehaviour {

	Transform target;
	public string targetTag;
	float distance = 10.0f;
	float height = 15f;
	float heightDamping = 2.0f;
	float rotationDamping = 3.0f;

	
	// Update is called once per frame
	void LateUpdate () {
		
		
		if (!target) {
			GameObject g = GameObject.FindWithTag(targetTag);
			if (!g)
				return;
			target = g.transform;
		}
		
		// Reset each frame so the speed scaling below never compounds.
		distance =  15;
		height = 12f;
	
		
		Vector3 basePos = target.position;
		
		Vector3 targetVelo = target.GetComponent<Rigidbody>().velocity;
		Vector3 mPos;
		if(target.GetComponentInChildren(typeof(cursorScript)))
			mPos = ((cursorScript)target.GetComponentInChildren(typeof(cursorScript))).getGroundPoint() - target.position;
		else mPos = new Vector3(0,0,0);
		mPos.y = 0;
		// Looks ahead by a quarter of the horizontal velocity plus an eighth of the offset to the
		// cursor.
		Vector3 camPos = new Vector3(targetVelo.x, 0, targetVelo.z)/4 + mPos/8;

		// Above 10 units/s both values scale with speed. At 20 units/s, distance becomes 20 and
		// height 16.
		if(targetVelo.magnitude > 10) {
			distance *= (targetVelo.magnitude/15);
			height *= (targetVelo.magnitude/15);
		}
		// Only distance is capped; height keeps growing with speed.
		if(distance > 20) distance = 20;		
	
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = basePos.y + camPos.y + height;
	
		Vector3 wantedPosition = camPos + new Vector3(0, height, 0);
	
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
	
		// Damp the height
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime/2);
	
		// Convert the angle into a rotation
		
		transform.position = basePos;
		// Only the height is damped. The x/z offset is fixed along world -Z, and this rotation is
		// not applied to the position.
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
	
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position -= Vector3.forward * distance;
	
		// Set the height of the camera
		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

	
		// Always look at the target
		transform.LookAt(basePos + camPos);
	}
}
