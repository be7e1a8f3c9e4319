/*
 * Drives an enemy vehicle with a turret made of two transforms, writing steer, accel and handbrake
 * on a vehicleControl each frame. Start passes gunDamage to the bulletHitScript in its children.
 * Update first checks for obstacles: a sphere-cast hit along the velocity starts an evade mode
 * that persists until the vehicle has moved or turned away from the hit point. Otherwise it chases
 * the player, slowing as it nears, and circles once inside circleDist. The turret always tracks
 * the player, and its particle emitter runs only while in range and off cooldown.
 */
using UnityEngine;

public class AIHeavy : MonoBehaviour {

	public vehicleControl steering;
	float circleDist = 10f;
	float accelDist = 45f;
	float vagueStraight = 2.5f; //don't turn unless we've offset this many degrees to player.
	float maxTurnAngle = 15; //steer at max lock when offset by this angle.
	float maxSteer = 1f;
	float maxAccel = 1f;
	
	float veerRange = 7.5f;
	float sphereRadius = 2;
	
	public Transform gunx;
	public Transform guny;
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
		// Sweeps a 2-unit sphere up to 7.5 units ahead along the velocity, on layers 8 and 9.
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
			
			// Evading stops at 9.375 units from the hit point, or once the heading has turned at
			// least 45 degrees from it.
			dAngle = NoYAngle(GetComponent<Rigidbody>().velocity, hitPoint - transform.position);
			
			// stop evading
			if(distance >= veerRange*1.25f || dAngle >= 45) {
				bIsEvading = false;
				steering.handbrake = false;
			}
			
		} else {
			// Normal vehicle steering code
			distance = (player.position - transform.position).magnitude;
			// Accel scales with distance over 35 (accelDist minus circleDist). At 20 units this
			// gives about 0.57, and at 45 units about 1.29; beyond 45 it is 1.
			if(distance <= accelDist) steering.accel = maxAccel * (distance/(accelDist-circleDist));
			else  steering.accel = maxAccel;
			
			// Steering is proportional between 2.5 and 15 degrees of offset, so 9 degrees gives
			// 0.6. It is 0 below that range and full lock above it, negated when the player is on
			// the left.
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
				// Inside 10 units the chase values are replaced: full accel, steering away from
				// the player's side. When the player is more than 60 degrees off the heading, the
				// steering is reversed.
				steering.steer = maxSteer;
				steering.accel = maxAccel;
				if(Vector3.Dot(transform.right, player.position - transform.position) < 0)		
					steering.steer = maxSteer;
				else steering.steer = -maxSteer;
				
				if(dAngle > 60)
					steering.steer = steering.steer *-1;
			}
		}
		
		// guny keeps only its local yaw and gunx keeps only its pitch and roll, so each transform
		// carries one axis of the aim.
		gunx.LookAt(player.position);
		guny.LookAt(player.position);		
		guny.localEulerAngles = new Vector3(guny.localEulerAngles.x, guny.localEulerAngles.y, 0);
		guny.localEulerAngles = new Vector3(0, guny.localEulerAngles.y, guny.localEulerAngles.z);
		gunx.localEulerAngles = new Vector3(gunx.localEulerAngles.x, 0, gunx.localEulerAngles.z);
		// Fires within 20 units once more than 0.025 s have passed since the last shot. On a frame
		// still inside the cooldown, the emitter is switched off.
		if((player.position - transform.position).magnitude <= gunRange && gunLastShot+gunRate < Time.time) {

			((ParticleEmitter)gunx.GetComponentInChildren(typeof(ParticleEmitter))).emit = true;
			gunLastShot = Time.time;
		} else {
			((ParticleEmitter)gunx.GetComponentInChildren(typeof(ParticleEmitter))).emit = false;
		}
		
	}
	
	/// <summary>
	/// Returns the unsigned x-z-plane angle in degrees; the clamp guards acos against values just
	/// past plus or minus 1.
	/// </summary>
	float NoYAngle (Vector3 A, Vector3 B)
	{
		// Angle between vectors on a flat plane (no y component to compare)
	    A.y = 0f;
	    B.y = 0f;
	    return 180.0f * Mathf.Acos(Mathf.Clamp(Vector3.Dot(A,B)/((A.magnitude)*(B.magnitude)), -1f, 1f)) / Mathf.PI;
	}
	
}
