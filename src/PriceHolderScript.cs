using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds shop price strings and the Text fields that show them.
/// </summary>
public class PriceHolderScript : MonoBehaviour {

	public string IAPPrice1;
	public string IAPPrice2;
	public string IAPPrice3;

	public Text IAPText1;
	public Text IAPText2;
	public Text IAPText3;

	public Text IAPSave1;
	public Text IAPSave2;

}
