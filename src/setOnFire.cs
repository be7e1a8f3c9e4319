/*
 * Adds onFire to any Player- or Enemy-tagged collider that enters the trigger. After lifeTime
 * seconds, the child emitters stop and the object is destroyed 3 seconds later.
 */
using System;
using UnityEngine;

[System.Serializable]
public class setOnFire : MonoBehaviour
{
	public float lifeTime = 5f;
	
	public virtual void OnTriggerEnter(Collider collider)
	{
		// onFire's Start destroys any second copy, so repeated contacts do not stack burns.
		if(collider.tag == "Player" || collider.tag == "Enemy")
			collider.gameObject.AddComponent("onFire");
	}
	
	public virtual void FixedUpdate()
	{
		lifeTime -= Time.deltaTime;
		if(!(lifeTime >= 0))
		{
			foreach(Component comp in GetComponentsInChildren(typeof(ParticleEmitter)))
			{
				((ParticleEmitter)comp).emit = false; /* if the collider has expired turn off the emitters*/
			}
			UnityEngine.Object.Destroy(gameObject, 3);
		}
	}
	
	public virtual void Main()
	{
	}
}
