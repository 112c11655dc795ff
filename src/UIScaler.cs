/*
 * Once, in Start, scales this RectTransform's width and height by largeScreenScaleFactor when the
 * screen is physically wider than the threshold. With the default factor of 1.0, sizes stay the
 * same.
 */
using UnityEngine;

public class UIScaler : MonoBehaviour
{
	public float largeScreenWidthInInches = 7.0f;
	public float largeScreenScaleFactor = 1.0f;

	// Use this for initialization
	void Start () {
		// Dividing pixels by dots per inch gives inches: for example, 2048 px at 264 dpi is about
		// 7.8 in, which exceeds the 7 in default.
		float width = Screen.width / Screen.dpi;		
		
		RectTransform rectTransform = GetComponent<RectTransform>();
		if (width > largeScreenWidthInInches && rectTransform != null)
		{
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.width * largeScreenScaleFactor);
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.height * largeScreenScaleFactor);

		}
	}

}
