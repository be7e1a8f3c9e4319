/*
 * Moves forward and, on contact, spawns explosion or deals damage directly before destroying
 * itself. With explodeOnHit off, contacts do nothing. Once lifeTime runs out, it spawns explosion
 * if one is set and destroys itself. LateUpdate keeps it facing along its velocity.
 */
using System;
using UnityEngine;

[System.Serializable]
public class projectileScript : MonoBehaviour
{
	public GameObject explosion;
	public float lifeTime = 5f;
	private float spawnTime;
	public float damage = 50f;
	public float explosionRange = 2f;
	public float speed = 50f;
	public bool explodeOnHit = true;
	
	public virtual void OnCollisionEnter(Collision collision)
	{
		if(!explodeOnHit)
			return;
		var col = collision.collider;
		if(explosion)
		{
			var cp = collision.contacts[0];
			var rot = Quaternion.FromToRotation(Vector3.up, cp.normal);
			var expl = (GameObject)UnityEngine.Object.Instantiate(explosion, cp.point, rot);
			// If the spawned explosion has explosionScript, that script deals the area damage;
			// otherwise the struck collider takes the damage directly.
			if(expl.GetComponent(typeof(explosionScript)))
			((explosionScript)expl.GetComponent(typeof(explosionScript))).init(damage, explosionRange);
			else
			col.SendMessageUpwards("applyDamage", damage, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			col.SendMessageUpwards("applyDamage", damage, SendMessageOptions.DontRequireReceiver);
		}
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public virtual void Start()
	{
		// Speed is added to any velocity already set, such as the vehicle velocity that
		// gunScript.projectileFire copies in right after Instantiate.
		rigidbody.velocity = rigidbody.velocity + transform.forward * speed;
		spawnTime = Time.time + lifeTime;
		rigidbody.angularVelocity = new Vector3(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10));
	}
	
	public virtual void FixedUpdate()
	{
		if(!(spawnTime >= Time.time))
		{
			if(explosion)
			{
				var expl = (GameObject)UnityEngine.Object.Instantiate(explosion, transform.position, Quaternion.identity);
				if(expl.GetComponent(typeof(explosionScript)))
				((explosionScript)expl.GetComponent(typeof(explosionScript))).init(damage, explosionRange);
			}
			UnityEngine.Object.Destroy(gameObject); /* destroy projectile after it's time is up */
		}
		// Flame projectiles weaken with age, by 0.1 per physics step, or about 5 per second at 50
		// steps per second.
		if(name == "flameProj")
		{
			damage -= 0.1f;
		}
	}
	
	public virtual void LateUpdate()
	{
		transform.LookAt(transform.position + rigidbody.velocity); /* orients it in the direction its moving */
	}
	
	public virtual void Main()
	{
	}
}
