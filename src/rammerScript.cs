/*
 * Drives a vehicle's gun and abilities from held-input flags. Update aims the gun at the cursor's
 * ground point, keeps its yaw within 30 degrees of straight ahead, and refills munitions and fuel
 * a little each frame. It then spends them on the flamer, a boost and a fire trail. FixedUpdate
 * runs down the trail timer and drops trail objects, and collisions pass damage to whatever was
 * hit.
 */
using UnityEngine;

//edit Cars menu
[AddComponentMenu ("Cars/rammer")]
[System.Serializable]
public class rammerScript : MonoBehaviour {
	
	public Transform gun;
	public Transform cursor;
	public Rigidbody flameProj;
	public GameObject flameTrail;
	//Script with vehicle's state (health, ammo, etc)
	private vehicleState stateScript;
	
	private float aimRange = 15.0f;
	
	/// <summary>
	/// Seconds of trail left. It keeps falling past zero, and a new trail may start once it reaches
	/// trailCooldown. From 0 at start the first trail is possible after about 5 seconds, and each
	/// later one 7 seconds after the last (2 running plus 5 waiting).
	/// </summary>
	private float trailTime;
	/// <summary>
	/// Where the last trail object was placed, so FixedUpdate spawns one per 1.5 units of travel.
	/// </summary>
	private Vector3 trailPos;
	
	/// <summary>
	/// Flamer and boost costs are paid every frame the button is held; the trail cost is paid once
	/// per activation.
	/// </summary>
	private float flamerCost = 0.3f;
	private float boostCost = 0.3f;
	private float trailCost = 20.0f;
	private float trailCooldown = -5.0f;
	
	/// <summary>
	/// Each flag is true between a start call and its matching end call.
	/// </summary>
	private bool priFire;
	private bool secFire;
	private bool priAbil;
	private bool secAbil;

	// Use this for initialization
	public void Start () {
		//Get a reference to the vehicle's state script
		stateScript = (vehicleState)GetComponent ("vehicleState");
		
		//Check the script was correctly obtained
		if (!stateScript)
			print("No state script found in ute");
		
		//Define initial armour
		for (int i = 0; i < 10; i++)
			stateScript.modifyArmour(10);
		
		((cursorScript)GetComponentInChildren(typeof(cursorScript))).setRange(aimRange);
	}

	// Update is called once per frame
	public void  Update () 
	{		
		//aim the gun and cursor
		gun.LookAt (((cursorScript)cursor.GetComponent(typeof(cursorScript))).getGroundPoint());
			
		//constraints on angles
		float newAngle;
		
			newAngle = 0;
			Vector3 roll = gun.localEulerAngles;
			roll.z = newAngle;
			gun.localEulerAngles = roll;
		
					//Reset elevation
		newAngle = 0;
		Vector3 elevation = gun.localEulerAngles;
		elevation.x = newAngle;
		gun.localEulerAngles = elevation;
		
		// Yaw reads as 0 to 360. Angles below 30 or from 330 stay, side angles clamp to 30 or 330,
		// and rearward aim is mirrored into the front arc.
		if(gun.localEulerAngles.y < 30)
		{
			//do nothing
		}
		else if(gun.localEulerAngles.y > 30 && gun.localEulerAngles.y < 150)
		{
			newAngle = 30;
			Vector3 yaw = gun.localEulerAngles;
			yaw.y = newAngle;
			gun.localEulerAngles = yaw;
			
		}
		else if(gun.localEulerAngles.y < 210)
		{
			// Mirror about 180: 190 becomes 10 then -10 (350), and 170 becomes -10 then 10.
			newAngle = gun.localEulerAngles.y - 180;
			Vector3 mirrored = gun.localEulerAngles;
			mirrored.y = newAngle;
			gun.localEulerAngles = mirrored;
			newAngle = gun.localEulerAngles.y * -1;		// invert angle
			Vector3 inverted = gun.localEulerAngles;
			inverted.y = newAngle;
			gun.localEulerAngles = inverted;
			
		}
		else if(gun.localEulerAngles.y < 330)
		{
			newAngle = 330;
			Vector3 yaw = gun.localEulerAngles;
			yaw.y = newAngle;
			gun.localEulerAngles = yaw;
		}
		
		// Passive refill of 0.1 each per frame, applied before any spending below.
		stateScript.modifyMunitions(0.1f);
		stateScript.modifyFuel(0.1f);
		
		//This does the emission of the flame particle system and
		//the particle detection of the gunScript.
		if (secFire) 
		{
			if (stateScript.getMunitions() > flamerCost)
			{
				gunScript.flamerFire(gun, flameProj);
				stateScript.modifyMunitions(-flamerCost);
				
				// Play only when stopped, so a held button doesn't restart the sound every frame.
				if (!((AudioSource)gun.GetComponentInChildren(typeof(AudioSource))).audio.isPlaying)
				{
					((AudioSource)gun.GetComponentInChildren(typeof(AudioSource))).Play();
				}
			}
		}
		else
		{
			((ParticleEmitter)gun.GetComponentInChildren(typeof(ParticleEmitter))).emit = false;
			if (((AudioSource)gun.GetComponentInChildren(typeof(AudioSource))).audio.isPlaying)
			{
				((AudioSource)gun.GetComponentInChildren(typeof(AudioSource))).Stop();
			}
		}
		
		if(secAbil)
		{
			if (trailTime <= trailCooldown && stateScript.getFuel() > trailCost)
			{
				trailTime = 2;
				trailPos = transform.position;
				stateScript.modifyFuel(-trailCost);
			}
		}
		
		// Boost copies the torque of wheels 2 and 3 onto wheels 0 and 1 while fuel lasts;
		// otherwise wheels 0 and 1 get none.
		if (priAbil)
		{
			if (stateScript.getFuel() > boostCost)
			{
				vehicleControl vc = (vehicleControl)gameObject.GetComponent (typeof(vehicleControl));	
				vc.wheelsC[0].motorTorque = vc.wheelsC[2].motorTorque;
				vc.wheelsC[1].motorTorque = vc.wheelsC[3].motorTorque;
				stateScript.modifyFuel(-boostCost);
			}
		}
		else
		{
				vehicleControl vc = (vehicleControl)gameObject.GetComponent (typeof(vehicleControl));	
				vc.wheelsC[0].motorTorque = 0;
				vc.wheelsC[1].motorTorque = 0;
		}
	}
	
	public void FixedUpdate()
	{
		trailTime -= Time.deltaTime;
		if (trailTime > 0)
		{
			if ((transform.position - trailPos).magnitude > 1.5)
			{
				Object.Instantiate(flameTrail, transform.position, transform.rotation);
				trailPos = transform.position;
			}
		}
	}
	
	public void OnCollisionEnter(Collision collision) {
        // Damage is twice the impact speed, so speed 5 gives 10. It reaches the hit object and its
        // parents, and no receiver is required.
        Collider hit = collision.collider;
		hit.SendMessageUpwards ("applyDamage", collision.relativeVelocity.magnitude * 2,
                                SendMessageOptions.DontRequireReceiver);
	}
	
	public void primaryFire()
	{
		priFire = true;
	}
	
	public void endPF()
	{
		priFire = false;
	}
	public void secondaryFire()
	{
		secFire = true;
	}
	
	public void endSF()
	{
		secFire = false;
	}
	public void primaryAbility()
	{
		priAbil = true;
	}
	
	public void endPA()
	{
		priAbil = false;
	}
	public void secondaryAbility()
	{
		secAbil = true;
	}
	
	public void endSA()
	{
		secAbil = false;
	}

   
}
