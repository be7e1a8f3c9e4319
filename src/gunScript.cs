/*
 * Static firing helpers. projectileFire spawns a gravity-free projectile aimed at the target and,
 * when given a vehicle, ignores the vehicle's collider and inherits its velocity. flamerFire
 * spawns a projectile named flameProj and turns on the gun's child emitter. instantFire is a
 * hitscan raycast. mortarFire lobs a gravity-affected projectile with an upward force that scales
 * with distance.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class gunScript : MonoBehaviour
{
	public static void projectileFire(Transform gun, Vector3 target, Rigidbody projectile)
	{
		projectileFire(gun, target, projectile, null);
		print("using old proj fire");
	}
	
	public static void projectileFire(Transform gun, Vector3 target, Rigidbody projectile, Rigidbody vehicle)
	{
		/* Fires a projectile from a gun turret towards a certain target */
		Rigidbody inst = (Rigidbody)UnityEngine.Object.Instantiate(projectile, gun.position, gun.rotation);
		inst.useGravity = false;
		Vector3 AtoB = (target - gun.position).normalized;
		// Only the orientation is set here; projectileScript.Start later adds speed along forward
		// on top of any velocity inherited below.
		inst.transform.LookAt(gun.transform.position + AtoB);
		if(vehicle)
		{
			/* Make sure that it does not hit its source vehicle, or start suspended in mid-air when the vehicle has a high velocity */
			Physics.IgnoreCollision(inst.collider, vehicle.collider);
			inst.rigidbody.velocity = vehicle.velocity;
		}
	}
	
	public static void flamerFire(Transform gun, Rigidbody projectile)
	{
		Rigidbody inst = (Rigidbody)UnityEngine.Object.Instantiate(projectile, gun.position, gun.rotation);
		// This name makes projectileScript lower the projectile's damage each physics step.
		inst.name = "flameProj";
		Physics.IgnoreCollision(inst.collider, gun.root.collider);
		ParticleEmitter gunEmitter = (ParticleEmitter)gun.GetComponentInChildren(typeof(ParticleEmitter));
		gunEmitter.emit = true;
		
	}
	
	public static void instantFire(Transform gun, float range, float damage, float deviation)
	{
		// Deviation jitters the direction's x and y in world space, so the spread does not rotate
		// with the gun.
		Ray r = new Ray(gun.position, gun.forward + new Vector3(UnityEngine.Random.Range(-deviation, deviation), UnityEngine.Random.Range(-deviation, deviation), 0));
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(r, out hit, range))
		{
			hit.collider.SendMessageUpwards("applyDamage", damage, SendMessageOptions.DontRequireReceiver);
		}
		// The debug line shows the aim without deviation, not the ray actually cast.
		Debug.DrawLine(gun.position, gun.position + (gun.forward * range), Color.red);
	}
	
	public static void mortarFire(Transform gun, Vector3 target, Rigidbody projectile)
	{
		Rigidbody inst = (Rigidbody)UnityEngine.Object.Instantiate(projectile, gun.position, gun.rotation);
		Physics.IgnoreCollision(inst.collider, gun.root.collider);
		inst.useGravity = true;
		Vector3 AtoB = (target - gun.position).normalized;
		var distance = (target - gun.position).magnitude;
		inst.transform.LookAt(gun.transform.position + AtoB);
		// The upward force grows with distance: a target 20 units away gets a force of 1000.
		inst.AddForce(new Vector3(0, distance * 50, 0));
	}
	
	public virtual void Main()
	{
	}
}
