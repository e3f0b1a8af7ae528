using UnityEngine;

public class SlideColliderScript : MonoBehaviour {

	public bool Curb = true;
	public int SlideSide = -1;

	public GameObject[] ConnectedTo = new GameObject[2];


	/// <summary>
	/// Makes the connected colliders solid. It stops at the first empty slot and does nothing if
	/// slot 0 is empty.
	/// </summary>
	public void NonTriggerAll()
	{
		//Turn off all colliders to make the player fall down
		if (ConnectedTo[0] != null)
		{
			for (int i = 0; i < ConnectedTo.Length; i++)
			{
				if (ConnectedTo[i])
				{
					ConnectedTo[i].GetComponent<BoxCollider>().isTrigger = false;
				}
				else
				{
					break;
				}
			}
		}
	}

}
