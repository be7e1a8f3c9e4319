/*
 * Drives a mortar-armed enemy vehicle and lobs shells at where the player is heading. Steering
 * writes steer, accel and handbrake on a vehicleControl each frame. It evades obstacles found by a
 * sphere-cast along the velocity until it has moved or turned clear, and otherwise chases the
 * player, circling inside 50 units. After steering, the gun turns toward the player and fires at a
 * point led by the player's velocity, no more than once per second, within 100 units. Unlike the
 * other steering in this document, a missing player ends the frame without printing.
 */
using UnityEngine;

public class AIMortar : MonoBehaviour {

	public vehicleControl steering;
	/// <summary>
	/// Because this is larger than accelDist, every distance that gets scaled accel also falls
	/// inside the circling block, which sets accel to maxAccel.
	/// </summary>
	float circleDist = 50f;
	float accelDist = 45f;
	float vagueStraight = 2.5f; //don't turn unless we've offset this many degrees to player.
	float maxTurnAngle = 15; //steer at max lock when offset by this angle.
	float maxSteer = 1f;
	float maxAccel = 1f;
	
	float veerRange = 7.5f;
	float sphereRadius = 2;
	
	public Transform gun;
	public Rigidbody mortarProj;
	public Transform mortarWheel;
	float aimLead = 1f;
	float mortarRange = 100;
	float mortarLastShot = 0;
	float mortarRate = 1;
	
	Transform player;
	Vector3 hitPoint;
	Vector3 hitNorm;
	bool bIsEvading = false;
	
	public bool debug = false;
	
	void getPlayer() {
		GameObject p = GameObject.FindWithTag("Player");
		if(p) player = p.transform;
	}
	
	// Use this for initialization
	void Start () {
		getPlayer();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(player == null) {
			getPlayer();
			if(player == null) return;
		}
		
		RaycastHit hit = new RaycastHit();
		// Sweeps a 2-unit sphere up to 7.5 units along the velocity, on layers 8 and 9.
		if(Physics.SphereCast(transform.position, sphereRadius, GetComponent<Rigidbody>().velocity, out hit, veerRange, (1<<8 | 1<<9))) {
			hitPoint = hit.point;
			hitNorm = hit.normal;		
			bIsEvading = true;	
		}	
		
		float distance;
		float dAngle;
		
		if(bIsEvading) {
			Vector3 reflection = Vector3.Reflect(GetComponent<Rigidbody>().velocity, -hitNorm);
			
			if(debug) {
				Debug.DrawLine(transform.position, hitPoint, Color.red);
				Debug.DrawLine(hitPoint, hitPoint + reflection, Color.green);
				Debug.DrawLine(hitPoint, (hitPoint)+(hitNorm), Color.blue);
				print(""+reflection+" "+hitPoint);
				Debug.Break();
			}
			
			distance = (hitPoint - transform.position).magnitude;		
			if(Vector3.Dot(transform.right, reflection) > 0) steering.steer =  maxSteer;
			else steering.steer = -maxSteer;
			steering.accel = maxAccel;
			
			// Leaves evade mode beyond 9.375 units from the hit point or once turned 45 degrees
			// from it.
			dAngle = NoYAngle(GetComponent<Rigidbody>().velocity, hitPoint - transform.position);
			
			// stop evading
			if(distance >= veerRange*1.25f || dAngle >= 45) {
				bIsEvading = false;
				steering.handbrake = false;
			}
			
		} else {
			// Normal vehicle steering code
			distance = (player.position - transform.position).magnitude;
			if(distance <= accelDist) steering.accel = maxAccel * (distance/(accelDist-circleDist));
			else  steering.accel = maxAccel;
			
			// Steering rises linearly from 0 at 2.5 degrees to full at 15 degrees, flipped when
			// the player is on the left.
			dAngle = NoYAngle(GetComponent<Rigidbody>().velocity, player.position - transform.position);
			// if offset to the right, turn right.
			if(dAngle < vagueStraight) steering.steer = 0;
			else if(dAngle < maxTurnAngle)
				steering.steer =  maxSteer * dAngle/maxTurnAngle;
			else
				steering.steer =  maxSteer;
			
			if(Vector3.Dot(transform.right, player.position - transform.position) < 0)
				steering.steer = steering.steer * -1;
			
			// Circle player
			if(distance < circleDist) {
				// Circling steers away from the player's side at full accel, reversed past 60
				// degrees of offset.
				steering.steer = maxSteer;
				steering.accel = maxAccel;
				if(Vector3.Dot(transform.right, player.position - transform.position) < 0)		
					steering.steer = maxSteer;
				else steering.steer = -maxSteer;
				
				if(dAngle > 60)
					steering.steer = steering.steer *-1;
			}
		}
		
		gun.LookAt(player.position);
		gun.localEulerAngles = new Vector3(gun.localEulerAngles.x, gun.localEulerAngles.y, 0);
		gun.localEulerAngles = new Vector3(0, gun.localEulerAngles.y, gun.localEulerAngles.z);
		// The aim point leads the player by one second of their velocity: at (0,0,0) moving
		// (4,0,2), the target is (4,0,2). The player must have a Rigidbody.
		Vector3 target = player.position + player.GetComponent<Rigidbody>().velocity * aimLead;
		// The gun is raised 0.5 for the shot and lowered again below.
		gun.position += new Vector3(0, 0.5f, 0);
		// Fires at most once per mortarRate (1 s) and only within 100 units, while the gun sits
		// raised.
		if((player.position - transform.position).magnitude <= mortarRange && mortarLastShot+mortarRate < Time.time) {
			gunScript.mortarFire(gun, target, mortarProj);
			mortarLastShot = Time.time;
		}
		// Undoing the raise every frame keeps the gun from drifting upward.
		gun.position -= new Vector3(0, 0.5f, 0);
		// The wheel turns 10 degrees about its x axis every frame, whether or not a shell is
		// fired.
		mortarWheel.Rotate(new Vector3(10,0,0));
	}
	
	/// <summary>
	/// Returns the angle in degrees, 0 to 180, between the two vectors with height ignored.
	/// </summary>
	float NoYAngle (Vector3 A, Vector3 B)
	{
		// Angle between vectors on a flat plane (no y component to compare)
	    A.y = 0f;
	    B.y = 0f;
	    return 180.0f * Mathf.Acos(Mathf.Clamp(Vector3.Dot(A,B)/((A.magnitude)*(B.magnitude)), -1f, 1f)) / Mathf.PI;
	}
	
}
