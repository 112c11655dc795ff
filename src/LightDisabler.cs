/*
 * Turns off its GameObject at start when lowQualityMode equals 1.
 */
using UnityEngine;

public class LightDisabler : MonoBehaviour
{
    void Start ()
    {
	    if(GameData.lowQualityMode == 1)
        {
            gameObject.SetActive(false);
        }
	}
}
