/*
 * Drives an enemy vehicle with a single gun by writing steer, accel and handbrake on a
 * vehicleControl each frame. Start gives the bulletHitScript in its children gunDamage as its
 * damage, then looks up the player by tag. Update evades obstacles found by a sphere-cast along
 * the velocity, keeping that mode across frames until clear. Otherwise it chases the player with
 * distance-scaled accel and angle-scaled steering, and circles when close. The gun always turns
 * toward the player, and its child particle emitter runs only while the player is within range and
 * the cooldown has passed.
 */
using UnityEngine;

public class AILight : MonoBehaviour {

	public vehicleControl steering;
	float circleDist = 10f;
	float accelDist = 45f;
	float vagueStraight = 2.5f; //don't turn unless we've offset this many degrees to player.
	float maxTurnAngle = 15; //steer at max lock when offset by this angle.
	float maxSteer = 1f;
	float maxAccel = 1f;
	
	float veerRange = 7.5f;
	float sphereRadius = 2;
	
	public Transform gun;
	float gunLastShot;
	float gunRange = 20;
	float gunDamage = 0.75f;
	float gunRate = 0.025f;
	
	Transform player;
	Vector3 hitPoint;
	Vector3 hitNorm;
	bool bIsEvading = false;
	
	public bool debug = false;
		
	// Use this for initialization
	void Start () {
		((bulletHitScript)GetComponentInChildren(typeof(bulletHitScript))).setDamage(gunDamage);
		getPlayer();
	}
	
	void getPlayer() {
		GameObject p = GameObject.FindWithTag("Player");
		if(p) player = p.transform;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(player == null) {
			getPlayer();
			if(player == null) {
				print("player could not be found!!");
				return;
			}
		}
		
		RaycastHit hit = new RaycastHit();
		// The mask passes only layers 8 and 9; a hit within 7.5 units switches on evading.
		if(Physics.SphereCast(transform.position, sphereRadius, GetComponent<Rigidbody>().velocity, out hit, veerRange, (1<<8 | 1<<9))) {
			hitPoint = hit.point;
			hitNorm = hit.normal;		
			bIsEvading = true;	
		}	
		
		float distance;
		float dAngle;
		
		if(bIsEvading) {
			// Mirrors the velocity off the surface; the vehicle steers toward whichever side of
			// its right axis the mirrored vector points.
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
			
			dAngle = NoYAngle(GetComponent<Rigidbody>().velocity, hitPoint - transform.position);
			
			// stop evading
			if(distance >= veerRange*1.25f || dAngle >= 45) {
				bIsEvading = false;
				steering.handbrake = false;
			}
			
		} else {
			// Normal vehicle steering code
			distance = (player.position - transform.position).magnitude;
			// Scaled accel example: at 10 units, 10 divided by 35 gives about 0.29.
			if(distance <= accelDist) steering.accel = maxAccel * (distance/(accelDist-circleDist));
			else  steering.accel = maxAccel;
			
			// Example: a 6-degree offset gives 0.4 steer, negated if the player is on the left.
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
				// Inside circleDist the vehicle steers away from the player's side at full accel.
				// It turns the other way when the player is more than 60 degrees off its heading.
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
		// The two rewrites zero local roll and then pitch, so the gun turns only about its local y
		// axis.
		gun.localEulerAngles = new Vector3(gun.localEulerAngles.x, gun.localEulerAngles.y, 0);
		gun.localEulerAngles = new Vector3(0, gun.localEulerAngles.y, gun.localEulerAngles.z);
		// With gunLastShot at 1.000, a frame at 1.020 fails the 0.025 s check, so the emitter is
		// switched off for that frame.
		if((player.position - transform.position).magnitude <= gunRange && gunLastShot+gunRate < Time.time) {

			((ParticleEmitter)gun.GetComponentInChildren(typeof(ParticleEmitter))).emit = true;
			gunLastShot = Time.time;
		} else {
			((ParticleEmitter)gun.GetComponentInChildren(typeof(ParticleEmitter))).emit = false;
		}		
	}

	/// <summary>
	/// Unsigned angle in degrees between the flattened vectors; the clamp keeps rounding from
	/// pushing the value outside the range of acos.
	/// </summary>
	float NoYAngle(Vector3 A, Vector3 B)
	{
		// Angle between vectors on a flat plane (no y component to compare)
	    A.y = 0f;
	    B.y = 0f;
	    return 180.0f * Mathf.Acos(Mathf.Clamp(Vector3.Dot(A,B)/((A.magnitude)*(B.magnitude)), -1f, 1f)) / Mathf.PI;
	}
}
