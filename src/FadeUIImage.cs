/*
 * Fades a UI image's alpha in or out over time seconds. EnableImage shows the image at its
 * starting alpha, FadeImage records the start time, and Update sets the alpha from elapsed time
 * until the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeUIImage : MonoBehaviour
{

    public Image image;
    public float time; //time when completely invisible
    public bool isFadeIn; //if true, fade in, else fade out
    public Animation anim;

    /// <summary>
    /// Start time of the running fade; -1 means no fade is running and Update leaves the image
    /// alone.
    /// </summary>
    float fadeTime = -1;

    public void EnableImage()
    {
        fadeTime = -1;
        image.gameObject.SetActive(true);
        if (isFadeIn)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        }
        else
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
        }
    }

    public void FadeImage()
    {
        fadeTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (fadeTime >= 0)
        {
            float amountToFade = 0;
            if (isFadeIn)
            {
                // With time 2, one second after FadeImage the alpha is 0.5.
                amountToFade = (Time.time - fadeTime) / time;
            }
            else
            {
                amountToFade = 1f - (Time.time - fadeTime) / time;
            }
            Color newCol = new Color(image.color.r, image.color.g, image.color.b, amountToFade);
            image.color = newCol;
            // A fade-out ends once alpha drops below 0 and hides the image. A fade-in with anim
            // ends at 0.8 alpha by playing it; without anim it ends at full alpha.
            if (amountToFade < 0 && !isFadeIn)
            {
                image.gameObject.SetActive(false);
                fadeTime = -1;
            }
            else
                if (amountToFade >= 0.8 && isFadeIn && anim)
                {
                    anim.Play();
                    fadeTime = -1;
                }
                else if (amountToFade >= 1 && isFadeIn)
                {
                    fadeTime = -1;
                }
        }
    }
}
