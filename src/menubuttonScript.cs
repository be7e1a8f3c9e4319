/*
 * On click, asks the main camera's menuCameraScript to glide to moveTo when moves is set, and
 * spawns a copy of effect at the button when one is assigned.
 */
using System;
using UnityEngine;

[System.Serializable]
public class menuButtonScript : MonoBehaviour
{
	public bool moves;
	public Transform moveTo;
	public ParticleEmitter effect;
	
	public virtual void OnMouseDown()
	{
		if(moves)
			((menuCameraScript)Camera.main.GetComponent(typeof(menuCameraScript))).moveTo(moveTo);
		if(effect)
		{
			UnityEngine.Object.Instantiate(effect, transform.position, transform.rotation);
		}
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void Main()
	{
	}
}
