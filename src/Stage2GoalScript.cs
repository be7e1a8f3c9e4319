/*
 * Only on the network server, checks each physics step whether every civvie-tagged object found at
 * start reports arrived, then sets the shared menu state to stage02complete.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Stage2GoalScript : MonoBehaviour
{
	private GameObject[] civvies;
	
	public virtual void Start()
	{
		civvies = GameObject.FindGameObjectsWithTag("civvie");
	}
	
	public virtual void FixedUpdate()
	{
		if(!Network.isServer)
			return;
		var complete = true;
		foreach(GameObject civ in civvies)
		{
			var civScript = (civvieTruckScriptStage02)civ.GetComponent(typeof(civvieTruckScriptStage02));
			if(!civScript.isArrived())
				complete = false;
		}
		if(complete)
			staticsScript.menuState = "stage02complete";
	}
	
	public virtual void Main()
	{
	}
}
