/*
 * On each particle collision, sends applyDamage with the current damage up the struck object's
 * hierarchy. The damage is 2.5 unless setDamage has changed it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class bulletHitScript : MonoBehaviour
{
	private float damage = 2.5f;
	
	public virtual void OnParticleCollision(GameObject other)
	{
		other.SendMessageUpwards("applyDamage", damage, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void setDamage(float newDam)
	{
		damage = newDam;
	}
	
	public virtual void Main()
	{
	}
}
