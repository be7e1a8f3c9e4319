using System;
using UnityEngine;

[System.Serializable]
public class spawnPointScript : MonoBehaviour
{
	/* Note is just something to be able to attach a little explanation to a specific spawnpoint */
	public string note = "null";
	public GameObject toSpawn;
	public int activeCount;
	public int remainingCount = -1;
	
	public virtual void Spawn()
	{
		// activeCount calls are skipped before anything spawns, which holds back the first waves.
		if(activeCount > 0)
			activeCount--;
		else if(remainingCount == 0)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		else
		{
			remainingCount--;
			
			UnityEngine.Object.Instantiate(toSpawn, transform.position, transform.rotation);
		}
	}
	
	public virtual void Main()
	{
	}
}
