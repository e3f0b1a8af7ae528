/*
 * Passes StepReached to the selected character's TutorialScript when anything enters this trigger.
 */
using UnityEngine;

public class TutorialReachedBoxScript : MonoBehaviour {

	public int StepReached;

	void OnTriggerEnter(Collider col)
	{
		transform.root.GetComponent<HolderCharSelection>().Selected.GetComponent<TutorialScript>().ReachedStep(StepReached);
	}

}
