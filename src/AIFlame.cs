/*
 * Steers an enemy vehicle by writing steer, accel and handbrake on a vehicleControl each frame,
 * and fires flame at the player when close and roughly facing them. Update sphere-casts ahead
 * along the velocity. A hit starts an evade mode that lasts across frames until the vehicle has
 * moved or turned away from the stored hit point; otherwise it heads for the player. NoYAngle
 * supplies every angle test, and collisions send damage to whatever was struck.
 */
using UnityEngine;

public class AIFlame : MonoBehaviour {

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
	public Rigidbody flameProj;
	float flameRange = 10;
	float flameAngle = 20;
	
	Transform player;
	Vector3 hitPoint;
	Vector3 hitNorm;
	bool bIsEvading = false;
	
	public bool debug = false;
		
	// Use this for initialization
	void Start () {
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
		// A sphere of radius 2 is swept up to 7.5 units along the current velocity, against layers
		// 8 and 9 only; each frame it hits again, the stored point and normal are refreshed.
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
			
			// Evading ends once the vehicle is 9.375 units (1.25 times veerRange) from the hit
			// point, or once its velocity points 45 degrees or more away from it.
			dAngle = NoYAngle(GetComponent<Rigidbody>().velocity, hitPoint - transform.position);
			
			// stop evading
			if(distance >= veerRange*1.25f || dAngle >= 45) {
				bIsEvading = false;
				steering.handbrake = false;
			}
			
		} else {
			// Normal vehicle steering code
			distance = (player.position - transform.position).magnitude;
			steering.accel = maxAccel;
			
			// Any offset of 2.5 degrees or more gives full lock; below, the sign flips when the
			// player lies to the left (negative dot with transform.right).
			dAngle = NoYAngle(GetComponent<Rigidbody>().velocity, player.position - transform.position);
			// if offset to the right, turn right.
			if(dAngle < vagueStraight) steering.steer = 0;
			else steering.steer =  maxSteer;
			
			if(dAngle >= 90) {
				steering.accel = maxAccel/2;
			} else
				steering.handbrake = false;
			
			if(Vector3.Dot(transform.right, player.position - transform.position) < 0)
				steering.steer = steering.steer * -1;
		}
		
		// Fires only within 10 units and within 20 degrees of the velocity; the two euler rewrites
		// leave the gun with local yaw only.
		if((player.position - transform.position).magnitude <= flameRange && NoYAngle(GetComponent<Rigidbody>().velocity, player.position - transform.position) <= flameAngle) {
			gun.LookAt(player.position);
			gun.localEulerAngles = new Vector3(gun.localEulerAngles.x, gun.localEulerAngles.y, 0);
			gun.localEulerAngles = new Vector3(0, gun.localEulerAngles.y, gun.localEulerAngles.z);
			gunScript.flamerFire(gun, flameProj);
		} else {
			((ParticleEmitter)gun.GetComponentInChildren(typeof(ParticleEmitter))).emit = false;
			// Out of reach, the child emitter is stopped and the gun returns to its rest rotation.
			gun.localEulerAngles = new Vector3(0,0,0);
		}
		
	}
	
	/// <summary>
	/// Flattens both vectors onto the x-z plane and returns the unsigned angle in degrees, 0 to
	/// 180. The clamp keeps rounding from pushing the cosine outside the range of acos.
	/// </summary>
	float NoYAngle (Vector3 A, Vector3 B)
	{
		// Angle between vectors on a flat plane (no y component to compare)
	    A.y = 0f;
	    B.y = 0f;
	    return 180.0f * Mathf.Acos(Mathf.Clamp(Vector3.Dot(A,B)/((A.magnitude)*(B.magnitude)), -1f, 1f)) / Mathf.PI;
	}
	
	void OnCollisionEnter(Collision collision) {
		Collider other = collision.collider;
		// Damage is twice the relative impact speed, so 5 units/s gives 10; a missing receiver
		// raises no error.
		other.SendMessageUpwards("applyDamage", collision.relativeVelocity.magnitude * 2, SendMessageOptions.DontRequireReceiver);
	}
}
