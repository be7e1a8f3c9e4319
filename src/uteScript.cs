using UnityEngine;

[System.Serializable]
public class uteScript : MonoBehaviour {
	//Gun and cursor objects in the inspector
	public Transform gun;
	/// <summary>
	/// Must hold a cursorScript, since its ground point is read each frame.
	/// </summary>
	public Transform cursor;
	
	//Projectiles in the inspector
	public Rigidbody bullet;
	/// <summary>
	/// Flames need no cooldown but only stop emitting when the button is released.
	/// </summary>
	public Rigidbody flame;
	
	//Script with vehicle's state (health, ammo, etc)
	private vehicleState stateScript;
	
	//Used to set the fire rate
	private readonly float cooldown = 0.5f;
	/// <summary>
	/// The instant shot shares lastShot, so either fire mode delays the other by that mode's own
	/// cooldown.
	/// </summary>
	private readonly float instantFireCooldown = 0.1f; //used to simulate instantfire - too high a firerate for normal projectiles
	
	//Used to store when the last shot was fired
	private float lastShot = -10.0f;
	
	/// <summary>
	/// Passed both to the cursor and as the instant fire range, so both stay the same.
	/// </summary>
	private float aimRange = 15.0f;

	// Use this for initialization
	public void Start () {
		
		//Get a reference to the vehicle's state script
		stateScript = (vehicleState)GetComponent ("vehicleState");
		
		//Check the script was correctly obtained
		if (!stateScript)
			print("No state script found in ute");
		
		//Give 100 bullets to start with
		stateScript.modifyMunitions(100.0f);
		
		((cursorScript)GetComponentInChildren(typeof(cursorScript))).setRange(aimRange);
	}

	// Update is called once per frame
	public void  Update () 
	{		
		//aim the gun and cursor
		gun.LookAt (((cursorScript)cursor.GetComponent(typeof(cursorScript))).getGroundPoint());
		
		//Check the Fire button is pressed and enough time has elapsed
		if (Input.GetButtonDown ("primaryFire") &&
		     Time.time > cooldown + lastShot)
		{ 
			//Call the object tagged gunScript
			UnityScript.Lang.UnityRuntimeServices.Invoke (GameObject.FindWithTag("gunScript"), "projectileFire", new object[] {gun, ((cursorScript)cursor.GetComponent(typeof(cursorScript))).getGroundPoint(), bullet}, typeof(MonoBehaviour));
			
			//Store the shot time
			lastShot = Time.time;
		}
		
		//Same as for projectiles- but no need to check cooldown
		if (Input.GetButton ("secondaryFire"))
			UnityScript.Lang.UnityRuntimeServices.Invoke (GameObject.FindWithTag("gunScript"), "flamerFire", new object[] {gun, flame}, typeof(MonoBehaviour));
		else
			((ParticleEmitter)gun.GetComponentInChildren(typeof(ParticleEmitter))).emit = false;

		
		//tertiary fire is instant fire
		if (Input.GetButton ("tertiaryFire")
			&& Time.time > lastShot + instantFireCooldown)
		{
			//call the object tagged gunScript
			UnityScript.Lang.UnityRuntimeServices.Invoke (GameObject.FindWithTag("gunScript"), "instantFire", new object[] {gun, aimRange, 10.0f, 0.1f}, typeof(MonoBehaviour));
			
			//store time
			lastShot = Time.time;
		}
	}
}
