/*
 * Each physics step, checks whether every object tagged civvie reports loaded and, once all do,
 * sets the shared static menu state to stage01complete. It also draws four buttons along the
 * bottom of the screen; each one destroys the current Player-tagged object and spawns the matching
 * entry of cars at spawnPoint, so cars needs at least four entries.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Stage1GoalScript : MonoBehaviour
{
	private GameObject[] civvies;
	public GameObject[] cars;
	public Transform spawnPoint;
	
	public virtual void Start()
	{
		// The civvie list is gathered once here, so civvies created later are never checked.
		civvies = GameObject.FindGameObjectsWithTag("civvie");
	}
	
	public virtual void FixedUpdate()
	{
		var complete = true;
		foreach(GameObject civ in civvies)
		{
			var civScript = (civvieTruckScript)civ.GetComponent(typeof(civvieTruckScript));
			if(!civScript.isLoaded())
				complete = false;
		}
		
		if(complete)
			staticsScript.menuState = "stage01complete";
	}
	
	public virtual void OnGUI()
	{
		var sw = Screen.width;
		var sh = Screen.height;
		
		// Layout is in percent of the screen: at 1000x600, fW is 10 and fH is 6, so the first
		// button sits at x 25, y 540 with size 200x60.
		var fW = sw / 100f;
		var fH = sh / 100f;
		
		if(GUI.Button(new Rect(fW * 2.5f, fH * 90,(fW * 20), fH * 10), "Rammer"))
		{
			UnityEngine.Object.Destroy(GameObject.FindWithTag("Player"));
			UnityEngine.Object.Instantiate(cars[0], spawnPoint.position, spawnPoint.rotation);
		}
		if(GUI.Button(new Rect(fW * 27.5f, fH * 90,(fW * 20), fH * 10), "Bandvagon"))
		{
			UnityEngine.Object.Destroy(GameObject.FindWithTag("Player"));
			UnityEngine.Object.Instantiate(cars[1], spawnPoint.position, spawnPoint.rotation);
		}
		if(GUI.Button(new Rect(fW* 52.5f, fH * 90,(fW * 20), fH * 10), "Garbage Truck"))
		{
			UnityEngine.Object.Destroy(GameObject.FindWithTag("Player"));
			UnityEngine.Object.Instantiate(cars[2], spawnPoint.position, spawnPoint.rotation);
		}
		if(GUI.Button(new Rect(fW * 77.5f, fH * 90,(fW * 20), fH * 10), "Helicar"))
		{
			UnityEngine.Object.Destroy(GameObject.FindWithTag("Player"));
			UnityEngine.Object.Instantiate(cars[3], spawnPoint.position, spawnPoint.rotation);
		}
	}
	
	public virtual void Main()
	{
	}
}
