/*
 * Fills an offer panel with a price and a title chosen by offer index 0 or 1, and hides the panel
 * while the price is still a placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferScript : MonoBehaviour
{
	public Text Title;
	public Text Price;

	public void SetOffer(string price, int time)
	{
		
		Price.text = price;

		if (time == 0)
		{
			Title.text = "<size=70>Gem Starter Pack</size>" +
				"<color=white><size=38>\r\nSpecial Offer!</size></color>";
		}
		if (time == 1)
		{
			Title.text = "<size=70>Gem Promo Pack</size>" +
				"<color=white><size=38>\r\nSpecial Offer!</size></color>";
		}
		// This matches SaveScript's default price text, so the offer stays hidden until the store
		// has supplied a real price.
		if (price == "Not Available")
		{
			gameObject.SetActive(false);
		}

	}

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
