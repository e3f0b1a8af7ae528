/*
 * Calls StairFall on the root PlayerScript of whatever enters this trigger.
 */
using UnityEngine;

public class StairColliderScript : MonoBehaviour {


	void OnTriggerEnter(Collider col)
	{
		col.transform.root.GetComponent<PlayerScript>().StairFall();
	}

}
