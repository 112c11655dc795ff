/*
 * Silences the audio listener at start and, when FadeVolume is called, raises the volume linearly
 * over fadeTime seconds; nothing happens while sound is off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeVolumeIn : MonoBehaviour
{
    public float fadeTime = 1.5f;
    bool fadeIn = true;
    float startTime = -1;

    // Use this for initialization
    void Start()
    {
        AudioListener.volume = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameData.soundOff == 1)
            return;
        if (startTime > 0)
        {
            // With fadeTime 1.5, the volume is 0.5 at 0.75 seconds in.
            if (fadeIn)
                AudioListener.volume = (Time.time - startTime) / fadeTime;
            else
                AudioListener.volume = 1 - (Time.time - startTime) / fadeTime;
        }
        // Once fadeTime has passed, startTime returns to -1 and the volume keeps its last value.
        if (Time.time - startTime > fadeTime)
            startTime = -1;
    }

    public void FadeVolume()
    {
        if (GameData.soundOff == 1)
            return;
        startTime = Time.time;
    }
}
