using UnityEngine;

/// <summary>
/// Moves toward a target and spins in place; the speed ramp below is per frame, not scaled by time.
/// </summary>
public class pickupScript : MonoBehaviour {

	Transform target;
	float speed;
	bool following = false;
	
	// Update is called once per frame
	void Update () {
		if(target){
			// Speed grows by 0.5 per second of play and hits the 2.5 cap after 5 seconds.
			speed += Time.deltaTime/2;
			if(speed > 2.5f) speed = 2.5f;
			transform.position += ((target.position - transform.position).normalized)*speed;
		}
		// Turns 1 degree per frame, so the spin rate depends on frame rate.
		transform.Rotate(new Vector3(0,1,0));
	}
	
	// A player entering the pickup's trigger becomes its target.
	void OnTriggerEnter(Collider other){
		if(isPlayer(other.tag)){
			target = other.transform;
			following = true;
		}
	}
	
	[RPC]
	void Delete(){
		Destroy(gameObject);
	}
	
	bool isPlayer(string tag){
		// Matches "Player" or "bard0" through "bard9"; "bard10" and up are not matched.
		for (int i = 0; i < 10; i++){
			if(tag == "bard"+i || tag == "Player"){
				return true;
			}
		}
		return false;
	}
}
