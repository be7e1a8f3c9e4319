using System;
using UnityEngine;

[System.Serializable]
public class spawnParentScript : MonoBehaviour
{
	/* Spawner which allows limitations on number and timing of specific waves */
	public float[] times = new float[]{-1f};
	public float interval = -1f;
	public int waves = -1;
	private float timer;
	private int index;
	
	public virtual void Start()
	{
		// A positive first time starts the timed waves; otherwise the steady interval is used.
		if(!(times[index] <= 0))
		{
			timer = times[index]; /* A specific wave will occur a specific number of seconds after the previous wave (Or as soon as the spawner is activated) */
			index++;
		}
		else
		{
			timer = interval; /* Spawn waves at specific intervals */
		}
	}
	
	public virtual void FixedUpdate()
	{
		if(!(timer <= 0))
		{
			timer -= Time.deltaTime;
			if(!(timer > 0))
			{
				Activate();
				// An interval of -1 means the times list is used; the object goes once every entry
				// is spent.
				if(interval == -1)
				{
					if(times.Length > index)
					{
						timer = times[index];
						index++;
					}
					else
					{
						UnityEngine.Object.Destroy(gameObject);
					}
				}
				else if(times[0] == -1)
				{
					waves--;
					if(waves == 0)
						UnityEngine.Object.Destroy(gameObject);
					timer = interval;
				}
			}
		}
	}
	
	public virtual void Activate()
	{
		// Every spawnPointScript in the children gets Spawn.
		gameObject.BroadcastMessage("Spawn");
	}
	
	public virtual void Main()
	{
	}
}
