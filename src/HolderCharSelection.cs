using UnityEngine;

public class HolderCharSelection : MonoBehaviour {

	// On the tutorial course's root: the object that holds the TutorialScript.
	public GameObject Selected;

}
