/*
 * Mutes the audio listener at start and, after FadeVolume, lowers the volume linearly from 1
 * toward 0 over fadeTime seconds, since fadeIn is never set true. Nothing runs while sound is off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeVolumeOut : MonoBehaviour
{
    bool fadeIn;
    public float fadeTime = 1.5f;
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
        // A startTime above 0 marks a running fade.
        if (startTime > 0)
        {
            if (fadeIn)
                AudioListener.volume = (Time.time - startTime) / fadeTime;
            else
                AudioListener.volume = 1 - (Time.time - startTime) / fadeTime;
        }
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
