/*
 * Sets itself as the special respawn point of the root PlayerScript of whatever enters this
 * trigger, and clears it on exit.
 */
using UnityEngine;

public class RespawnScript : MonoBehaviour {

	void OnTriggerEnter(Collider col)
	{
		col.transform.root.GetComponent<PlayerScript>().SpecialRespawn = this.gameObject;
	}

	void OnTriggerExit(Collider col)
	{
		col.transform.root.GetComponent<PlayerScript>().SpecialRespawn = null;
	}

}
