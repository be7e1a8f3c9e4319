/*
 * On start, sends applyDamage up the hierarchy of each collider within range and gives any
 * rigidbody an explosion force of damage/100. Particle emission stops after 0.5 seconds and the
 * object is destroyed after 4, while its light widens and dims each physics step. damage and range
 * come from init, so init must be called before Start runs; projectileScript calls it right after
 * Instantiate.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class explosionScript : MonoBehaviour
{
	float damage;
	float range;
	public bool randomColour = false;
	
	public virtual void Start()
	{
		/* Explode from the centre */
		Collider[] colliders = Physics.OverlapSphere(transform.position, range);
		foreach(Collider col in colliders)
		{
			col.SendMessageUpwards("applyDamage", damage, SendMessageOptions.DontRequireReceiver);
			if(col.rigidbody)
				col.rigidbody.AddExplosionForce(damage / 100, transform.position, range);
			
		}
		Invoke("turnOff", 0.5f);
		// Pitch is scaled to between half and one and a half times its set value.
		if(audio)
			audio.pitch = audio.pitch * UnityEngine.Random.Range(0.50f, 1.5f);
		// Random tint: with R at 0.9 the five keys get about 0.3, 0.3, 0.45, 0.6 and 0.9, while
		// alpha fades from 1 to 0; the light takes the full colour.
		if(randomColour)
		{
			var anim = (ParticleAnimator)GetComponent(typeof(ParticleAnimator));
			Color[] colourArray = anim.colorAnimation;
			var R = UnityEngine.Random.value;
			var G = UnityEngine.Random.value;
			var B = UnityEngine.Random.value;
			colourArray[0] = new Color(R / 3, G / 3, B / 3, 1);
			colourArray[1] = new Color(R / 3, G / 3, B / 3, 1);
			colourArray[2] = new Color(R / 2, G / 2, B / 2, 1);
			colourArray[3] = new Color(R / 1.5f, G / 1.5f, B / 1.5f, 0.8f);
			colourArray[4] = new Color(R, G, B, 0);
			anim.colorAnimation = colourArray;
			var light = (Light)GetComponent(typeof(Light));
			if(light)
				light.color = new Color(R, G, B, 1);
		}
		UnityEngine.Object.Destroy(gameObject, 4);
	}
	
	public virtual void init(float damageSet, float rangeSet)
	{
		damage = damageSet;
		range = rangeSet;
		
	}
	
	public virtual void FixedUpdate()
	{
		var light = (Light)GetComponent(typeof(Light));
		if(light)
		{
			light.range = light.range + 0.05f;
			light.intensity = light.intensity - 0.1f;
		}
	}
	
	public virtual void turnOff()
	{
		foreach(Component comp in GetComponentsInChildren(typeof(ParticleEmitter)))
		{
			((ParticleEmitter)comp).emit = false;
		}
	}
	
	public virtual void Main()
	{
	}
}
