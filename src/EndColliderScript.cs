/*
 * Hands the finish to the PlayerScript on the root of whatever enters.
 */
using UnityEngine;

public class EndColliderScript : MonoBehaviour {


	void OnTriggerEnter(Collider col)
	{
		col.transform.root.GetComponent<PlayerScript>().ReachedTheEnd();
	}

}
