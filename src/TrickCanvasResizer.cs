/*
 * On start, centres this RectTransform's anchors on MidPos so the box is Size of the screen height
 * tall and just as wide in pixels.
 */
using UnityEngine;

public class TrickCanvasResizer : MonoBehaviour {

	float StartX;
	float StartY;

	public float Size;

	public Vector2 MidPos;

	// Use this for initialization
	void Start ()
	{
		float h = Screen.height;
		float w = Screen.width;

		// At 1920x1080 with Size 0.2 and MidPos (0.5, 0.5): ratio is 0.5625 and newW is 0.1125,
		// giving anchors from (0.44375, 0.4) to (0.55625, 0.6).
		float ratio = h / w;
		float newW = Size * ratio;

		StartX = MidPos.x + (newW * 0.5f);
		StartY = MidPos.y - (Size * 0.5f);

		transform.GetComponent<RectTransform>().anchorMin = new Vector2(StartX - newW, StartY);
		transform.GetComponent<RectTransform>().anchorMax = new Vector2(StartX, StartY + Size);
		transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
	}
	
}
