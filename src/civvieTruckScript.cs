/*
 * Adds a random amount to supply on a repeating timer that starts in OnServerInitialized, and
 * cancels every pending invoke on this component once supply reaches maxSupply.
 */
using UnityEngine;
[System.Serializable]
public class civvieTruckScript : MonoBehaviour{
	public float maxSupply;
	private float supply;
	public float supplyRate;
	public float supplyRange = 10;
	public float minSupply = 10;
	
	public void OnServerInitialized () {
		InvokeRepeating("loadSupplies", supplyRate, supplyRate);
	}
	
	public void loadSupplies () {
		supply+=(Random.Range(minSupply, minSupply+supplyRange));
		if (isLoaded()){
			CancelInvoke();
		}
	}
	public bool isLoaded () {
		// Equal counts as loaded, so supply == maxSupply ends the timer.
		return !(supply<maxSupply);
	}
}
