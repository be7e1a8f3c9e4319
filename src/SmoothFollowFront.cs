using UnityEngine;

/// <summary>
/// Rear view for the picture-in-picture: it sits in front of the target and looks back at it.
/// </summary>
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollowFront : MonoBehaviour {
	
	// The target we are following
	public Transform target;
	public string targetTag;
	// The distance in the x-z plane to the target
	public float distance = 10.0f;
	// the height we want the camera to be above the target
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	public RenderTexture pipPic;
	
	// Place the script in the Camera-Control group in the component menu

	void LateUpdate () {
		// Early out if we don't have a target
		if (!target) {
			GameObject g;
			// Waits, without an error, until an object with targetTag exists.
			g = GameObject.FindWithTag(targetTag);
			if (!g)
				return;
			target = g.transform;
		}
	
		// Calculate the current rotation angles
		var wantedRotationAngle = target.eulerAngles.y - 180f;
		var wantedHeight = target.position.y + height;
	
		var currentRotationAngle = transform.eulerAngles.y;
		var currentHeight = transform.position.y;
	
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
	
		// Damp the height
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
	
		// Convert the angle into a rotation
		var currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
	
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;
		// Uses the damped rotation, so the camera swings around the target instead of snapping.
		transform.position -= currentRotation * Vector3.forward * distance;
	
		
		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

		// Always look at the target
		transform.LookAt(target);
	}

	void OnGUI() {
		// Draws the render texture at the screen's top-left in a 500x500 label area.
		GUI.Label(new Rect(0, 0, 500, 500), pipPic);
	}
}
