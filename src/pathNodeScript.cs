using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class pathNodeScript : MonoBehaviour
{
	/* This script gets the path for a specific object, as well as makes node objects invisible when started. */
	
	public virtual void Start()
	{
		/* Makes sure that if the node has a renderer (i.e. is not an empty) that it be invisible at the start of the game */
		if(renderer)
			renderer.enabled = false;
	}
	
	public virtual UnityScript.Lang.Array getPath()
	{
		UnityScript.Lang.Array retVal;
		// Only the parent object named "path" gives a path; any node returns null.
		if(!(name == "path"))
		{
			retVal = null;
		}
		else
		{
			/* When this script is attached to the parent object of a path (just used as an empty for labelling), it will fetch
			the array for all nodes contained, sorted into the right order by the names of the nodes. */
			var transforms = (UnityScript.Lang.Array)gameObject.GetComponentsInChildren(typeof(Transform));
			var nameArray = new UnityScript.Lang.Array();
			var nodeArray = new UnityScript.Lang.Array();
			for (int i = 0; i < transforms.length; i++)
			{
				// The parent is among the returned Transforms, so its own name is skipped.
				if(RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(transforms[i], "name"), "path"))
				continue;
				nameArray.Push(UnityRuntimeServices.GetProperty(transforms[i], "name"));
			}
			// Nodes follow the string sort of their names, so "node10" comes before "node2" unless
			// names share a padded width.
			nameArray.Sort();
			for (int i = 0; i < nameArray.length; i++)
			{
				// With repeated names the first match is taken each time, so one node can show up
				// twice and another not at all.
				for (int j = 0; j < transforms.length; j++)
					if(RuntimeServices.EqualityOperator(nameArray[i], UnityRuntimeServices.GetProperty(transforms[j], "name")))
				{
					nodeArray.Push(transforms[j]);
					break;
				}
			}
			retVal = nodeArray;
		}
		
		return retVal;
	}
	
	public virtual void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "civvie")
		((civvieTruckScriptStage02)collider.GetComponent(typeof(civvieTruckScriptStage02))).popNode();
	}
	
	public virtual void Main()
	{
	}
}
