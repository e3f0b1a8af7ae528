/*
 * Trigger that asks the entering object's root PlayerScript to move by MoveDir.
 */
using UnityEngine;

public class MoveToSideScript : MonoBehaviour {

	public float MoveDir;

	void OnTriggerEnter ( Collider col )
	{
		col.transform.root.GetComponent<PlayerScript>().RequestMoveToSide ( MoveDir );
	}

}
