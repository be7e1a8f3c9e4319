/*
 * One-shot trigger that sends Activate to every object in objs, without requiring any of them to
 * have a receiver.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TActivateScript : MonoBehaviour
{
	public GameObject[] objs;
	/// <summary>
	/// When true, only civvie-tagged colliders fire the trigger; when false, only Player-tagged
	/// ones do. Colliders that don't match leave it armed.
	/// </summary>
	public bool busTrigger;
	/// <summary>
	/// The trigger fires at most once, on the first collider that matches.
	/// </summary>
	private bool triggered;
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if(!triggered)
		{
			if(other.tag == "Player" && !busTrigger)
			{
				foreach(GameObject obj in objs)
				{
					obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
				}
				triggered = true;
			}
			else if(other.tag == "civvie" && busTrigger)
			{
				foreach(GameObject obj in objs)
				{
					obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
				}
				triggered = true;
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
