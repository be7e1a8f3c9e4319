/*
 * Glides the camera toward moveToPos, switches the target to moveToPos2 after 5 seconds, and lets
 * moveTo set a new target at any time.
 */
using System;
using UnityEngine;

[System.Serializable]
public class menuCameraScript : MonoBehaviour
{
	private bool moving;
	public Transform moveToPos;
	public Transform moveToPos2;
	private float speed;
	
	public virtual void Start()
	{
		moving = true;
		speed = 0;
		Invoke("start2", 5);
	}
	
	public virtual void Update()
	{
		if(moving)
		{
			// The lerp factor ramps up from 0 each frame so motion eases in. Movement stops and
			// speed resets once the camera is within 0.05 units.
			speed = speed + 0.025f;
			transform.position = Vector3.Lerp(transform.position, moveToPos.position, Time.deltaTime * speed);
			transform.rotation = Quaternion.Slerp(transform.rotation, moveToPos.rotation, Time.deltaTime * speed);
		}
		if(!((transform.position - moveToPos.position).magnitude >= 0.05f))
		{
			moving = false;
			speed = 0;
		}
	}
	
	public virtual void moveTo(Transform newPos)
	{
		moving = true;
		moveToPos = newPos;
		speed = 0;
	}
	
	public virtual void start2()
	{
		moveToPos = moveToPos2;
		moving = true;
		speed = 0;
	}
	
	public virtual void Main()
	{
	}
}
