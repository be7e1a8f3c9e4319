/*
 * Runs a helicopter car's propeller, projectile guns and two fuel-paid abilities, all timed by
 * countdowns in FixedUpdate. The input methods only set flags, and FixedUpdate turns those flags
 * into shots through gunScript.projectileFire. Update aims projAim at the cursor's ground point.
 * The primary ability doubles the propeller's spin, raises its pitch and halves the firing
 * interval for two seconds. The secondary spins projAim, fires paired junk shots and blocks normal
 * fire. Ammo and fuel are read and spent through the sibling vehicleState.
 */
using UnityEngine;

[AddComponentMenu ("Cars/helicar")]
[System.Serializable]
	public class helicarScript : MonoBehaviour {
		
	//turret shizzzz
	public Rigidbody junkProj;
	
	public Rigidbody grenadeProj;
	
	
	
	public Transform propellor;
	
	public Transform projAim;
	public Transform projSpawn;
	public Transform rocketTubeL;
	public Transform rocketTubeR;
	
	public Transform cursor;
	
	private float aimRange = 15;
	
	private vehicleState stateScript;
	
	private float gunDamage = 2.5f;
	private float gunTime = 0.0f;
	private float gunCost = 2.5f;
	private float gunDeviation = 0.1f;
	private float firingRateMax = 0.25f;
	private float firingRate = 0.25f;
	public bool priFire = false;
	public bool secFire = false;
	public bool priAbil = false;
	public bool secAbil = false;
	private float priTime = 0;
	private float priCooldown = 2;
	private float priCost = 10;
	private float secTime = 0;
	private float secCooldown = 2;
	private float secCost = 20;
	
	public void Start () {
		stateScript = (vehicleState)GetComponent("vehicleState");
		if(!stateScript){
			print("No state script found in ute");
		}
		for (int i=0; i < 10; i++) {
			stateScript.modifyArmour(10);
		}
		GetComponentInChildren<cursorScript>().setRange(aimRange);
	}
	
	public void Update(){
		// cursor section
		if(secTime < 0){ // not casting
			// Aim follows the cursor only while the secondary ability is inactive, because during
			// it FixedUpdate spins projAim instead. Only yaw is kept.
			projAim.LookAt(cursor.GetComponent<cursorScript>().getGroundPoint());
			Vector3 angles = projAim.localEulerAngles;
			angles.z = 0;
			projAim.localEulerAngles = angles;
			angles = projAim.localEulerAngles;
			angles.x = 0;
			projAim.localEulerAngles = angles;
		}
	}
	
	public void FixedUpdate () {
		
		// Propellor speed
		propellor.Rotate(new Vector3(0,1,0)*Time.deltaTime*1000);
		// The timers keep counting below zero without clamping. A positive value means the ability
		// is active, and zero or less means it is idle.
		priTime -= Time.deltaTime;
		if (priTime > 0){
			propellor.Rotate(new Vector3(0,1,0)*Time.deltaTime*1000);
			// Boost halves the interval from 0.25 to 0.125 seconds.
			firingRate = firingRateMax/2;
			propellor.GetComponent<AudioSource>().pitch = 1.5f;
		}
		else{
			firingRate = firingRateMax;
			propellor.GetComponent<AudioSource>().pitch = 1;
		}
		
		// --- END PROPELLER SHIT ---
		
		// --- ROCKET PLACEMENT ---
		
		// Ultimate Rocket!!!
		secTime -= Time.deltaTime;
		// The abilities exclude each other, so firingRate here is always 0.25, and volleys come
		// every 0.0625 seconds.
		if(secTime > 0){
			
			propellor.Rotate(new Vector3(0,1,0)*Time.deltaTime*1000);
			projAim.Rotate(new Vector3(0,1,0)*Time.deltaTime*1000);
			
			Vector3 angles = projAim.localEulerAngles;
			angles.z = 0;
			projAim.localEulerAngles = angles;
			angles = projAim.localEulerAngles;
			angles.x = 0;
			projAim.localEulerAngles = angles;
			
			if(Time.time > gunTime + firingRate/4){
				// The first shot aims 2 units ahead of projAim and 0.4 units lower. Then
				// projSpawn's local x is mirrored, and the second shot aims 2 units behind from
				// the other side. The mirror persists, so the starting side alternates each
				// volley.
				Vector3 position = projAim.position + projAim.forward*2 - new Vector3(0,0.40f,0);
					
				gunScript.projectileFire(projSpawn, position, junkProj, rigidbody);
				projSpawn.GetComponent<AudioSource>().Play();
				
			
					Vector3 spawnPos = projSpawn.localPosition;
					spawnPos.x *= -1;
					projSpawn.localPosition = spawnPos;
					position -= 4*projAim.forward;
				
				gunScript.projectileFire(projSpawn, position, junkProj, rigidbody);
				
				gunTime = Time.time;
			}
		}
		
		// --- END ULTIMATE -----
		
		// --- GUNNERY LAND ---
		
		// Continuous missile fire
		else{
			// Both guns share gunTime. With both held, the junk shot resets gunTime, so the
			// grenade check fails in the same frame.
			if(priFire && ((Time.time > gunTime + firingRate))){
				gunScript.projectileFire(projSpawn, cursor.GetComponent<cursorScript>().getGroundPoint(), junkProj, rigidbody);
				gunTime = Time.time;
				projSpawn.GetComponent<AudioSource>().Play();
			}
			// Only grenades cost ammo, at 2.5 each.
			if(secFire && ((Time.time > gunTime + firingRate)) && gunCost <= stateScript.getAmmo()){
				gunScript.projectileFire(projSpawn, cursor.GetComponent<cursorScript>().getGroundPoint(), grenadeProj, rigidbody);
				projSpawn.GetComponent<AudioSource>().Play();
				gunTime = Time.time;
				stateScript.modifyAmmo(-gunCost);
			}
		}
		
	}

	public void OnCollisionEnter (Collision collision) {
		Collider thing = collision.collider;
		// Ramming damage is relative speed divided by 1.5, for example 15 gives 10.
		thing.SendMessageUpwards("applyDamage", collision.relativeVelocity.magnitude/1.5f, SendMessageOptions.DontRequireReceiver);
	}
	
	public void primaryFire(){
		priFire = true;
	}
	public void endPF(){
		priFire = false;
	}
	
	public void secondaryFire(){
		secFire = true;
	}
	public void endSF(){
		secFire = false;
	}

	public void primaryAbility(){
		// Requires both timers to have expired and 10 fuel. priAbil is set only when the ability
		// actually starts.
		if (priTime <= 0 && secTime <= 0 && priCost <= stateScript.getFuel()){ // not casting
			priAbil=true;
			priTime = priCooldown;
			stateScript.modifyFuel(-priCost);
		}
	}
	public void endPA(){
		priAbil=false;
	}
	public void secondaryAbility(){
		// Likewise requires both timers to have expired, plus 20 fuel.
		if (secTime <= 0 && priTime <= 0 && secCost <= stateScript.getFuel()){ // not casting
			secAbil=true;
			secTime = secCooldown;
			stateScript.modifyFuel(-secCost);
		}
	}
	public void endSA(){
		secAbil=false;
	}
}
