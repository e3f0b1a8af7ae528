/*
 * Toggles a skill entry's coin and gem buy buttons, greying or whitening each button's child
 * "Image" to match whether it is interactable. Disable and Enable switch both buttons at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillHolder : MonoBehaviour
{

	public Text SkillCoinPriceText;
	public Text SkillGemPriceText;
	public Transform ButtonCoins;
	public Transform ButtonGems;

	public GameObject[] SkillPoints = new GameObject[10];

	public void DisableCoinButton()
	{
		ButtonCoins.GetComponent<Button>().interactable = false;
		// This needs a child named "Image" under the button, because Transform.Find returns null
		// otherwise.
		ButtonCoins.Find("Image").GetComponent<Image>().color = Color.grey;
	}

	public void DisableGemButton()
	{
		ButtonGems.GetComponent<Button>().interactable = false;
		ButtonGems.Find("Image").GetComponent<Image>().color = Color.grey;
	}


	public void EnableCoinButton()
	{
		ButtonCoins.GetComponent<Button>().interactable = true;
		ButtonCoins.Find("Image").GetComponent<Image>().color = Color.white;
	}

	public void EnableGemButton()
	{
		ButtonGems.GetComponent<Button>().interactable = true;
		ButtonGems.Find("Image").GetComponent<Image>().color = Color.white;
	}


	public void Disable()
	{
		DisableCoinButton();
		DisableGemButton();
	}



	public void Enable()
	{
		EnableCoinButton();
		EnableGemButton();
	}

}
