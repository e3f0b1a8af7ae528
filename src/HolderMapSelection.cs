using UnityEngine;

public class HolderMapSelection : MonoBehaviour {

	// The card of one map, character, scooter or trick in the menu's lists.
	public GameObject HighscoreNumber;
	public GameObject Selected;
	public GameObject SelectBox;
	public GameObject BuyBox;

}
