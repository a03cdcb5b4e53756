/*
 * Exposes a cover GameObject field; its Start and Update are empty.
 */
using UnityEngine;

public class InAppPriceFetch : MonoBehaviour {
	public GameObject cover;
	void Start () {
		
	}
	
	void Update () {

	}
}
