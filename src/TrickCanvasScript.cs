/*
 * Shows eight trick icons around a screen point and highlights one of them. Even slots are always
 * available from Start, and odd slots come from TricksOwned; they touch different indices, so the
 * two can run in either order. EnableAt repositions the anchor box the same way TrickCanvasResizer
 * does.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrickCanvasScript : MonoBehaviour {

	float StartX;
	float StartY;

	public float Size;

	public Vector2 MidPos;

	bool[] Tricks = new bool[8];


	public GameObject[] TrickSprites = new GameObject[8];

	// Use this for initialization
	void Start () {

		Tricks[0] = true;
		Tricks[2] = true;
		Tricks[4] = true;
		Tricks[6] = true;
	}

	public void TricksOwned(bool a, bool b, bool c, bool d)
	{
		Tricks[1] = a;
		Tricks[3] = b;
		Tricks[5] = c;
		Tricks[7] = d;
	}


	public void EnableAt(Vector2 pos)
	{
		MidPos = pos;
		MoveToMidPos();

		// Only available tricks are switched on, each reset to white.
		for (int i = 0; i < 8; i++)
		{
			if (Tricks[i])
			{
				TrickSprites[i].SetActive(true);
				TrickSprites[i].transform.GetChild(0).GetComponent<Image>().color = Color.white;
			}
		}
	}

	public void Disable()
	{
		for (int i = 0; i < 8; i++)
		{
			TrickSprites[i].SetActive(false);
		}
	}


	/// <summary>
	/// trick is one-based: 3 turns slot 2 yellow if it is available and every other slot white,
	/// while 0 matches no slot and unmarks all.
	/// </summary>
	public void MarkTrick(int trick)
	{
		for (int i = 0; i < 8; i++)
		{
			if (i + 1 == trick)
			{
				if (Tricks[i])
				{
					TrickSprites[i].transform.GetChild(0).GetComponent<Image>().color = Color.yellow;	
				}
			}
			else
			{
				TrickSprites[i].transform.GetChild(0).GetComponent<Image>().color = Color.white;
			}
		}
	}

	void UnmarkAllTricks()
	{
		for (int i = 0; i < 8; i++)
		{
			TrickSprites[i].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		}
	}


	void MoveToMidPos()
	{
		float h = Screen.height;
		float w = Screen.width;
		float ratio = h / w;
		// The anchor width is Size times height over width, which makes the box square in pixels.
		float newW = Size * ratio;

		StartX = MidPos.x + (newW * 0.5f);
		StartY = MidPos.y - (Size * 0.5f);

		transform.GetComponent<RectTransform>().anchorMin = new Vector2(StartX - newW, StartY);
		transform.GetComponent<RectTransform>().anchorMax = new Vector2(StartX, StartY + Size);
		transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
	}

}
