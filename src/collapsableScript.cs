/*
 * Lowers an integer health through applyDamage, or its alias takeDamage. Below zero, it removes
 * the collider, plays the collapse animation and spawns a dust effect.
 */
using System;
using UnityEngine;

[System.Serializable]
public class collapsableScript : MonoBehaviour
{
	/* Just some defaults */
	public int health = 50;
	
	public virtual void takeDamage(float amount)
	{
		applyDamage(amount);
	}
	
	public virtual void applyDamage(float amount)
	{
		// The cast truncates toward zero: 50 - 2.5 leaves 47, and a health of exactly 0 does not
		// collapse.
		health = (int)(health - amount);
		if(health < 0)
			die();
	}
	
	public virtual void die()
	{
		UnityEngine.Object.Destroy(collider);
		animation.Play("collapse");
		UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Emitters/Dusts/dustExpl", typeof(GameObject)), transform.position, Quaternion.identity);
	}
	
	public virtual void Main()
	{
	}
}
