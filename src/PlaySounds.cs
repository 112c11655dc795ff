/*
 * Plays one of three clips at this object's position, each at its own volume, through
 * PlayClipAtPoint; each call creates a temporary audio source, so the sound does not follow the
 * object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlaySounds : MonoBehaviour
{
    public AudioClip sound1;
    public AudioClip sound2;
    public AudioClip sound3;

    public float vol1 = 1.0f;
    public float vol2 = 1.0f;
    public float vol3 = 1.0f;

    public void PlaySound1()
    {
        AudioSource.PlayClipAtPoint(sound1, transform.position, vol1);
    }

    public void PlaySound2()
    {
        AudioSource.PlayClipAtPoint(sound2, transform.position, vol2);
    }

    public void PlaySound3()
    {
        AudioSource.PlayClipAtPoint(sound3, transform.position, vol3);
    }
}
