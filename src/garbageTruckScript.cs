/*
 * Drives a garbage truck's weapons from input flags that the paired start and end methods set.
 * Each FixedUpdate runs three stages in order: the tyne crush animation, the arm drop animation
 * that places a copy of dropable at the turret, and gun aiming and firing. primaryAbility grabs
 * one nearby Enemy onto the tynes, and the end of the crush cycle damages it. secondaryAbility
 * spends fuel to start the drop. Ammo and fuel live in the sibling vehicleState component that
 * Start fetches.
 */
using UnityEngine;
[System.Serializable]
public class garbageTruckScript : MonoBehaviour{
	public Transform tynes;
	public Transform cursor;
	public Transform priArm;
	public Transform secArm;
	public Transform gunx;
	public Transform guny;
	public bool priFire;
	public bool secFire;
	public bool priAbil;
	public bool secAbil;
	private vehicleState stateScript;
	private float gunDamage = 2.5f;
	private float gunTime;
	private float gunCost = 0.25f;
	private float firingRate = 0.01f;
	private float gunDeviation = 0.1f;
	private float aimRange = 15f;
	private bool crush;
	private int crushCount;
	private GameObject crushTarget;
	public GameObject turret;
	public GameObject dropable;
	private bool drop;
	private int dropCount;
	private float dropCost = 20f;

public void Start (){
	stateScript = (vehicleState)GetComponent("vehicleState");
	if(!stateScript){
		print("No state script found in ute");
	}
	for (int i=0; i < 10; i++) {
		stateScript.modifyArmour(10);
	}
	// Hands aimRange and gunDamage to the child cursor and bullet-hit components, so they use this
	// vehicle's values.
	GetComponentInChildren<cursorScript>().setRange(aimRange);
	GetComponentInChildren<bulletHitScript>().setDamage(gunDamage);
}

public void FixedUpdate () {
	// TYNES
	if (crush){
		// Tynes close one step per frame while crush is set. When crushCount reaches 66, crush
		// ends, and the next 66 frames rotate them back the other way.
		tynes.RotateAround(transform.right, -2*Time.deltaTime);
		crushCount+=1;
		if (crushCount > 65){
			crush=false;
			if (crushTarget){ // destroy dat baby
				// Unparenting comes first; otherwise SendMessageUpwards would climb from the
				// target through tynes and also apply 1000 damage to the truck.
				crushTarget.transform.parent=null;
				crushTarget.SendMessageUpwards("applyDamage", 1000, SendMessageOptions.DontRequireReceiver);
				crushTarget=null;
			}
		}
	}
	else if (crushCount>0){
		tynes.RotateAround(transform.right, 2*Time.deltaTime);
		crushCount-=1;
	}
	else{
		// Once back at rest, snaps to the exact rest pose so rounding left over from the rotate
		// steps does not build up.
		tynes.localRotation=Quaternion.identity;
	}
	// DROP
	if (drop){
		priArm.RotateAround(priArm.forward, -2*Time.deltaTime);
		secArm.RotateAround(priArm.forward, 2*Time.deltaTime);
		dropCount+=1;
		// The drop takes 31 frames. Then the dropable copy spawns at the turret's pose, and the
		// turret and gun renderers stay hidden while the arms return.
		if (dropCount > 30){
			drop=false;
			Instantiate(dropable, turret.transform.position, turret.transform.rotation);
			turret.renderer.enabled = false;
			gunx.renderer.enabled = false;
			guny.renderer.enabled = false;
		}
	}
	else if (dropCount>0){
		priArm.RotateAround(priArm.forward, 2*Time.deltaTime);
		secArm.RotateAround(priArm.forward, -2*Time.deltaTime);
		dropCount-=1;
	}
	else{
		priArm.localRotation=Quaternion.identity;
		secArm.localRotation=Quaternion.identity;
		// Renderers are re-enabled only once the arms are fully back, so the mounted turret
		// reappears after the drop cycle ends.
		turret.renderer.enabled = true;
		gunx.renderer.enabled = true;
		guny.renderer.enabled = true;
	}
	// GUN
	guny.LookAt(cursor.GetComponent<cursorScript>().getGroundPoint());
	// Both parts face the cursor's ground point. Then guny keeps only its yaw, and gunx has its
	// yaw zeroed.
	gunx.LookAt(cursor.GetComponent<cursorScript>().getGroundPoint());
	Vector3 angles = guny.localEulerAngles;
	angles.z = 0;
	guny.localEulerAngles = angles;
	angles = guny.localEulerAngles;
	angles.x = 0;
	guny.localEulerAngles = angles;
	angles = gunx.localEulerAngles;
	angles.y = 0;
	gunx.localEulerAngles = angles;
	if (guny.localEulerAngles.y < 0){ // less than 0
		angles = guny.localEulerAngles;
		angles.y = 0;
		guny.localEulerAngles = angles;
	}
	else if(guny.localEulerAngles.y > 180){
		angles = guny.localEulerAngles;
		// Yaw above 180 is mirrored back, for example 270 becomes 90, so guny stays within 0 to
		// 180.
		angles.y = 180 - (guny.localEulerAngles.y-180);
		guny.localEulerAngles = angles;
	}
	// GUN FIRING
	if(secFire && ((Time.time > gunTime + firingRate)) && gunCost <= stateScript.getAmmo()){
		stateScript.modifyAmmo(-gunCost);
		gunx.GetComponentInChildren<ParticleEmitter>().emit = true;
		gunTime = Time.time;
		if (!gunx.GetComponentInChildren<AudioSource>().audio.isPlaying) {
			gunx.GetComponentInChildren<AudioSource>().Play();
		}
	}
	else{
		gunx.GetComponentInChildren<ParticleEmitter>().emit = false;
		if (gunx.GetComponentInChildren<AudioSource>().audio.isPlaying) {
			gunx.GetComponentInChildren<AudioSource>().Stop();
		}
	}
}

public void OnCollisionEnter (Collision collision) {
	Collider thing = collision.collider;
	// Ramming damage is three times the relative speed, for example 10 gives 30, sent to the hit
	// collider and its ancestors.
	thing.SendMessageUpwards("applyDamage", collision.relativeVelocity.magnitude*3, SendMessageOptions.DontRequireReceiver);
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

public void primaryAbility(){ // ALL THE CRAAAAAAAAAAUSH!!!
	// A new crush starts only after the tynes have fully returned, so an active cycle is never
	// restarted midway.
	if (crushCount<=0){
		if (!tynes.GetComponentInChildren<AudioSource>().audio.isPlaying) {
			tynes.GetComponentInChildren<AudioSource>().Play();
		}
		crush=true;
		// A radius-1 sphere 1.5 units ahead of the truck. Only the first Enemy found is taken.
		Collider[] hitColliders = Physics.OverlapSphere(transform.position+transform.forward*1.5f, 1);
		for (int i = 0; i < hitColliders.Length; i++){
			// if we have hit enemy eat it
			if (hitColliders[i].tag=="Enemy"){
				// The victim loses its control and collider, stops moving, and is parented to the
				// tynes, so it rides the crush rotation until the cycle releases it.
				Destroy(hitColliders[i].GetComponent<vehicleControl>());	// straight into the guts
				Destroy(hitColliders[i].GetComponent<Collider>());
				hitColliders[i].rigidbody.velocity = new Vector3(0,0,0);
				hitColliders[i].rigidbody.isKinematic = true;
				hitColliders[i].rigidbody.useGravity = false;
				hitColliders[i].transform.position = transform.position + transform.forward*1.5f;
				hitColliders[i].transform.parent=tynes;
				crushTarget=hitColliders[i].gameObject;
				break;
			}
		}
	}
	priAbil=true;
}
public void endPA(){
	priAbil=false;
}
public void secondaryAbility(){
	// Needs the arms fully back and at least 20 fuel. The fuel is taken once per drop.
	if (dropCount <= 0 && dropCost <= stateScript.getFuel()){
		drop = true;
		if (!tynes.GetComponentInChildren<AudioSource>().audio.isPlaying) {
			tynes.GetComponentInChildren<AudioSource>().Play();
		}
		stateScript.modifyFuel(-dropCost);
	}
	secAbil=true;
}
public void endSA(){
	secAbil=false;
}
}
