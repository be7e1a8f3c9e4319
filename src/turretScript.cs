/*
 * Runs a self-aiming turret that picks the nearest Enemy-tagged object within 15 units, aims at it
 * with random horizontal error, and fires through gunScript.instantFire. Each FixedUpdate picks a
 * new target only when the current one is gone. Fire is held when a sphere cast toward the aim
 * point meets any object tagged bard0 to bard9. With no target, the turret spins idly and stays
 * silent.
 */
using UnityEngine;
[System.Serializable]
public class turretScript : MonoBehaviour{
	public Transform gunx;
	public Transform guny;
	private float gunDamage = 2.5f;
	private float gunTime;
	private float gunCost = 0.25f;
	private float ammo = 50;
	private float firingRate = 0.01f;
	private float gunDeviation = 0.1f;
	private float aimRange = 15f;
	public float aimError;
	public Transform target;
	private Vector3 targetPos;
	private bool priFire;
	private float rotSpeed = 2;
	
	public void Awake(){
		getTarget();
	}
	public void getTarget (){
		float closestDist = 0;
		int found = -1;
		GameObject[] gos;
		// find targets
		gos = GameObject.FindGameObjectsWithTag("Enemy"); 
		target=null;
		foreach (GameObject go in gos) {
		    float dist = (go.transform.position - transform.position).magnitude;
		    // The first in-range object becomes the candidate, and later ones replace it only if
		    // strictly closer, so ties keep the earlier one. If nothing is within range, target
		    // stays null.
		    if (found==-1 && dist <= aimRange){ // first one inside aim range 
		    	closestDist=dist;
				target = go.transform;
				found=0;
		    }
		    else if (dist <= aimRange && dist < closestDist){	// if its closer than the current closest
		        closestDist=dist;		// data
				target = go.transform;			// transform
		    }
		}
	}
	
	public bool isPlayer (string tag) {
		for (int i = 0; i < 10; i++){
			// Matches exactly bard0 to bard9, so bard10 or bard alone is not a player.
			if (tag == ("bard" + i)){
				return true;
			}
		}
		return false;
	}
	
	public void FixedUpdate () {
		// turn ye
		if (target == null){
			// Unity's == treats a destroyed object as null, so a destroyed target also triggers a
			// new search.
			getTarget();
		}
		if (target){
			// Jitter affects x and z only. For example, aimError 1 shifts the aim point up to 1
			// unit on each axis.
			Vector3 rand = new Vector3(Random.Range(-aimError, aimError), 0, Random.Range(-aimError, aimError));
			targetPos=target.position+rand;
			gunx.LookAt(targetPos);
			guny.LookAt(targetPos);
			Vector3 angles = guny.localEulerAngles;
			angles.z=0;
			guny.localEulerAngles=angles;
			angles = guny.localEulerAngles;
			angles.x=0;
			guny.localEulerAngles=angles;
			angles = gunx.localEulerAngles;
			angles.y=0;
			gunx.localEulerAngles=angles;
			Debug.DrawLine (transform.position, targetPos, Color.blue);
			priFire=true;
			if (!gunx.GetComponentInChildren<AudioSource>().audio.isPlaying) {
				gunx.GetComponentInChildren<AudioSource>().Play();
			}
			// A radius-2 sphere swept aimRange units toward the aim point. Any bard-tagged hit
			// cancels firing this frame, though the sound keeps playing.
			RaycastHit[] targetInFront = Physics.SphereCastAll(transform.position, 2, targetPos-transform.position, aimRange);
			foreach (RaycastHit targ in targetInFront){
				if (isPlayer(targ.transform.tag)){
					priFire=false;
					break;
				}
			}
		}
		else{
			guny.RotateAround(guny.up, rotSpeed*Time.deltaTime);
			priFire=false;
			if (gunx.GetComponentInChildren<AudioSource>().audio.isPlaying) {
				gunx.GetComponentInChildren<AudioSource>().Stop();
			}
		}
		if (gunCost <= ammo){
			if(priFire && ((Time.time > gunTime + firingRate))){
				gunx.GetComponentInChildren<ParticleEmitter>().emit = true;
				// The minimum interval between shots is 0.01 seconds.
				gunScript.instantFire(gunx, aimRange, gunDamage, gunDeviation);
				gunTime = Time.time;
			}
			else{
				gunx.GetComponentInChildren<ParticleEmitter>().emit = false;
			}
		}
		else{
			Destroy(gameObject);
		}
	}
}
