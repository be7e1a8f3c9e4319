using UnityEngine;
[System.Serializable]
public class civvieTruckScriptStage02 : MonoBehaviour{

public Transform[] path;
public vehicleControl steering;
public float vagueStraight=2.5f;	// how close to straight before turning
public float maxTurnAngle=15;		// angle at which we put on the full wheel
public float maxSteer=1;
public float maxAccel=1;
public float accelDist=45;
public float circleDist=10;
private UnityScript.Lang.Array players=new UnityScript.Lang.Array();
private int index;
private bool arrived;

public void Start(){
	path=(Transform[])new UnityScript.Lang.Array().ToBuiltin(typeof(Transform));
	// The tagged pathParent's path replaces the empty array set just above.
	path=(Transform[])GameObject.FindWithTag("pathParent").GetComponent<pathNodeScript>().getPath().ToBuiltin(typeof(Transform));
}

public void FixedUpdate () {
	// Running past the last node, or a missing node at index, means the path is finished.
	if (index >= path.Length || !path[index]){
		steering.handbrake=true;
		arrived=true;
		return;
	}
	
	steering.accel=0.5f;
	if (((path[index].position-transform.position).magnitude) <= accelDist){
		// Within accelDist throttle scales with distance, e.g. 22.5 of 45 gives half maxAccel.
		steering.accel=(maxAccel*((path[index].position-transform.position).magnitude))/accelDist;
	}
	else{
		steering.accel=maxAccel;
	}
	
	// c	= a . b/ |a||b|
	var theta = NoYAngle(rigidbody.velocity, path[index].position-transform.position);
	if (theta >= vagueStraight){ // too off aim
		if (theta < maxTurnAngle){
			// Between vagueStraight and maxTurnAngle steering is proportional, e.g. 7.5 degrees
			// gives half of maxSteer.
			steering.steer=maxSteer*theta/maxTurnAngle; // if its less than full lock, scale it
		}
		else{
			steering.steer=maxSteer;
		}
	}
	else{						// aim good now
		steering.steer=0;
	}
	
	// check if right or left
	if (Vector3.Dot(transform.right, path[index].position-transform.position)>= 0){
		// do nothing
	}
	else{
		// Target on the left side gives negative steer.
		steering.steer=steering.steer*(-1);
	}
	// Overrides the throttle so the truck does not stall when nearly stopped.
	if (rigidbody.velocity.magnitude < 2) {
		steering.accel = 1;
	}
}

public void popNode(){
	index++;
}

/// <summary>
/// Angle in degrees between v and u on the horizontal plane; zero-length input gives NaN.
/// </summary>
public float NoYAngle (Vector3 v, Vector3 u) {
	v.y=0;
	u.y=0;
	return((180*Mathf.Acos(Mathf.Clamp(Vector3.Dot(v, u)/(v.magnitude*u.magnitude), -1f, 1f)))/Mathf.PI);
}

public float NoYSingle (Vector3 v) {
	v.y=0;
	// Atan loses the quadrant, so the result is only in -90 to 90 degrees.
	return((180*Mathf.Atan(v.z/v.x))/Mathf.PI);
}

public bool isArrived(){
	return arrived;
}

}
