/*
 * Toggles img between normalColor and flashingColor while flashing. Update adds frame time to
 * flashParam and swaps the color each time it passes flashPeriod, so each color holds for about
 * one period. StopFlashing ends the flashing and restores normalColor.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIFlasher : MonoBehaviour
{
	public Image img;
	public Color normalColor;
	public Color flashingColor;

	private float flashParam;
	private float flashPeriod = 1.0f;
	private bool  isFlashing;
	
	public void StartFlashing(float period) 
	{ 
		Debug.LogFormat("StartFlashing {0}", name);
		flashPeriod = period;
		flashParam = 0.0f;
		isFlashing = true;
	}
	public void StopFlashing() 
	{ 
		Debug.LogFormat("StopFlashing {0}", name);
		flashPeriod = 0.0f;
		isFlashing = false;
		img.color = normalColor;
	}
	
	void Update()
	{
		if( ! isFlashing )
			return;
			
		flashParam += Time.deltaTime;
		if( flashParam > flashPeriod )
		{
			// If img starts in neither color, the first swap sets normalColor.
			if( img.color == normalColor )
				img.color = flashingColor;
			else 
				img.color = normalColor;
		
			flashParam = 0.0f;
		}
	}
}
