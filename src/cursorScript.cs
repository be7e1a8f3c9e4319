/*
 * Each physics step, raycasts from the main camera through the mouse and moves the cursor to the
 * hit, snapping onto anything tagged Enemy. It then clamps the horizontal distance from its parent
 * between minDist and maxDist. groundPoint keeps the hit point or, after clamping, the ground
 * found by setGround. The cursor is then turned to face down and yawed away from the parent.
 */
using System;
using UnityEngine;

[System.Serializable]
public class cursorScript : MonoBehaviour
{
	private float maxDist;
	private float minDist;
	private Quaternion rotation;
	public Vector3 groundPoint;
	public Vector3 mousePos;
	public UnityEngine.Ray ray;
	public Material cursorMat;
	
	public cursorScript()
	{
		/* Find the radius of the targeting circle */
		maxDist = 10f;
		/* Find the minimum value between the player and cursor */
		minDist = 3f;
	}
	
	public virtual void Start()
	{
		rotation = transform.rotation;
		
		if(cursorMat)
			((Projector)GetComponent(typeof(Projector))).material = cursorMat;
	}
	
	public virtual void FixedUpdate()
	{
		RaycastHit hit = new RaycastHit();
		
		mousePos = Input.mousePosition;
		ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// If nothing is hit within 100 units, position and groundPoint keep last step's values.
		if(Physics.Raycast(ray, out hit, 100f))
		{
			transform.position = hit.point;
			groundPoint = hit.point;
			if(hit.collider.tag == "Enemy")
				transform.position = hit.transform.position;
			var distVector = transform.position - transform.parent.position;
			// Height is dropped so that range is measured on the horizontal plane only.
			distVector.y = 0;
			if(!(distVector.magnitude <= maxDist))
			{
				transform.position = transform.parent.position + ((distVector.normalized) * maxDist);
				setGround();
			}
			else if(!(distVector.magnitude >= minDist))
			{
				transform.position = transform.parent.position + ((distVector.normalized) * minDist);
				setGround();
			}
			
			
		}
		
		transform.LookAt(transform.position - new Vector3(0, 1, 0));
		// Yaw from parent to cursor: an offset of x 1, z -1 gives atan(-1) = -45, and because z is
		// negative 180 is added, giving 135.
		float atan = Mathf.Rad2Deg * Mathf.Atan((transform.position.x - transform.parent.position.x)/(transform.position.z - transform.parent.position.z));
		if(!(transform.position.z - transform.parent.position.z >= 0))
		{
			atan += 180;
		}
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, atan, transform.eulerAngles.z);
	}
	
	public virtual Vector3 getGroundPoint()
	{
		/* Get the point on the ground */
		return groundPoint;
	}
	
	public virtual void setRange(float newRange)
	{
		/* Set radius of the targeting circle */
		maxDist = newRange;
	}
	
	public virtual void setGround()
	{
		// Casts down 200 units first and, if that misses, casts up. If both miss, groundPoint
		// keeps the unclamped hit point.
		var ray = new Ray(transform.position, new Vector3(0, -1, 0));
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(ray, out hit, 200f))
		{
			groundPoint = hit.point;
		}
		else
		{
			ray = new Ray(transform.position, new Vector3(0, 1, 0));
			if(Physics.Raycast(ray, out hit, 200f))
				groundPoint = hit.point;
		}
	}
	
	public virtual void Main()
	{
	}
}
