using UnityEngine;

[System.Serializable]
public class raiderMortarScript : MonoBehaviour {
	//Gun and cursor objects in the inspector
	public Transform gun;
	/// <summary>
	/// Its ground point is both the aim and the mortar target.
	/// </summary>
	public Transform cursor;
	
	//Used for firing down range based on mouse position
	private float aimRange = 15.0f;
	
	public Rigidbody mortarProj;
	private float mortarTime;
	/// <summary>
	/// At least 0.5 seconds between mortars while primary is true.
	/// </summary>
	private float mortarRate = 0.5f;
	
	public Transform mortarWheel;
	
	public bool primary;
	
	public void Start() {
		((cursorScript)GetComponentInChildren(typeof(cursorScript))).setRange(aimRange);
	}
	
	//Set and cleared by vehicleFireScript while the primaryFire button is held
	public void primaryFire() {
		primary = true;
	}
	
	public void endPF() {
		primary = false;
	}
	
		public void FixedUpdate() {
		
		//aim the gun and cursor
		gun.LookAt (((cursorScript)cursor.GetComponent(typeof(cursorScript))).getGroundPoint());
		
		//constraint on gun's angles
		int newAngle;
		
		//Set z -axis rotation to 0
		//this line prevents it somehow rotating around to face the wrong way
		newAngle = 0;
		// Clearing roll and pitch keeps the gun turning only about its vertical axis.
		Vector3 roll = gun.localEulerAngles;
		roll.z = newAngle;
		gun.localEulerAngles = roll;
		
		//Reset elevation
		newAngle = 0;
		Vector3 elevation = gun.localEulerAngles;
		elevation.x = newAngle;
		gun.localEulerAngles = elevation;
		
		if(primary)
			if(Time.time > mortarTime + mortarRate)
			{
				gunScript.mortarFire(gun, ((cursorScript)cursor.GetComponent(typeof(cursorScript))).getGroundPoint(), mortarProj);
				mortarTime = Time.time;
			}
			
		// Turns 10 degrees per physics step, firing or not.
		mortarWheel.Rotate(new Vector3(10.0f, 0 ,0));
		
	}
}
