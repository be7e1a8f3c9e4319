using System;
using System.Linq;
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class onFire : MonoBehaviour
{
	/* Damage dealt to the attached vehicle per damage tick */
	private float damageAmount = 5f;
	private object vehicleStateScript;
	private GameObject emitterInstance;
	private float timer;
	private float life = 3f;
	
	public virtual void Start()
	{
		// GetComponent returns the first onFire, so any later copy on the same vehicle removes
		// itself and burning does not stack.
		var thisInst = (onFire)GetComponent(typeof(onFire));
		if(thisInst != this)
		{
			UnityEngine.Object.Destroy(this);
			return;
		}
		vehicleStateScript = (vehicleState)GetComponent(typeof(vehicleState));
		if(!RuntimeServices.ToBool(vehicleStateScript)) /* Make sure vehicle state script can be found */
		{
			print("Could not find vehicle state script.");
			UnityEngine.Object.Destroy(this);
		}
		else
		{
			// Fireproof vehicles never burn.
			if(RuntimeServices.ToBool(RuntimeServices.Invoke(vehicleStateScript, "Fireproof", new object[]{})) == true) /* If explosions don't harm it anyway kill off the ignition script */
			{
				UnityEngine.Object.Destroy(this);
				return;
			}
			emitterInstance = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Emitters/SmallFires/smallFire", typeof(GameObject)), Vector3.zero, Quaternion.identity); /* Load the emitters from resources folder */
			if(!(emitterInstance)) /* Check that the emitters were actually instantiated before attempting to apply behaviour */
			{
				print("Emitter Instance not created.");
				UnityEngine.Object.Destroy(this);
			}
			else
			{
				emitterInstance.transform.parent = transform; /* So the emitters become part of the vehicle object in Unity's eyes */
				// The fire sits on the vehicle and is moved 0.07 forward.
				emitterInstance.transform.localPosition = new Vector3(0, 0, 0.07f);
				timer = Time.time;
				// burn ticks every 0.5 seconds from the start, on top of the timed damage in
				// LateUpdate.
				InvokeRepeating("burn", 0, 0.5f); /* cause ~1 damage tick every 0.5 sec for the duration of the fire */
				// The emitter stays 2 seconds longer than this script, which is gone at 3 seconds.
				UnityEngine.Object.Destroy(emitterInstance, 5);
				UnityEngine.Object.Destroy(this, 3);
			}
		}
	}
	
	public virtual void LateUpdate()
	{
		// Once timer has passed, damage is dealt and the next is set half a second on.
		if(!(timer >= Time.time))
		{
			UnityScript.Lang.UnityRuntimeServices.Invoke(vehicleStateScript, "applyDamage", new object[]{damageAmount}, typeof(MonoBehaviour));
			timer = Time.time + 0.5f;
		}
		
		life -= Time.deltaTime;
		// When life runs out the flames stop emitting.
		if(!(life > 0))
		{
			foreach(Component comp in emitterInstance.GetComponentsInChildren(typeof(ParticleEmitter)))
			{
				((ParticleEmitter)comp).emit = false;
			}
		}
	}
	
	public virtual void burn()
	{
		UnityScript.Lang.UnityRuntimeServices.Invoke(vehicleStateScript, "applyDamage", new object[]{damageAmount}, typeof(MonoBehaviour));
	}
	
	public virtual void OnDestroy()
	{
		// The emitter may already be gone, or never made, when this runs.
		if(emitterInstance != null)
		{
			foreach(Component comp in emitterInstance.GetComponentsInChildren(typeof(ParticleEmitter)))
			{
				((ParticleEmitter)comp).emit = false;
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
