/*
 * Plays a crackling firework: every quarter second for three seconds it spawns a spark effect at a
 * random nearby offset and deals 2.5 damage to every collider within two units.
 */
using UnityEngine;
[System.Serializable]
public class cracklerScript : MonoBehaviour{
	public void  Start (){
		InvokeRepeating("spark", 0, 0.25f);
		Destroy(gameObject, 3);
	}
	public void  spark (){
		int sparkRad = 2;
		// The offsets use the integer Random.Range, which excludes its max, so they are -2 to 1
		// sideways and 0 to 1 upward.
		Vector3 myPos = transform.position+new Vector3(Random.Range(-sparkRad, sparkRad), Random.Range(0, sparkRad), Random.Range(-sparkRad, sparkRad));
		GameObject myObj = (GameObject)Instantiate(Resources.Load("Emitters/Fireworks/cracklerExpl"), myPos, Quaternion.identity);
		myObj.GetComponent<explosionScript>().init(0, 0);
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, sparkRad);
		for (int i = 0; i < hitColliders.Length; i++){
			hitColliders[i].SendMessage("takeDamage", 2.5f, SendMessageOptions.DontRequireReceiver);
		}
	}
}
