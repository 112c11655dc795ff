/*
 * Switches sound and graphics-quality settings and mirrors them in paired on/off buttons. OnEnable
 * rebuilds the buttons from GameData and shows sign-out only while the game service is connected.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsMenuController : MonoBehaviour
{
    public GameObject soundOnButton;
    public GameObject soundOffButton;
    public GameObject graphicsHighButton;
    public GameObject graphicsLowButton;
    public GameObject signOutButton;

    public void turnOffSound()
    {
        // Turning sound off mutes the listener now, updates GameData for the volume-fade scripts,
        // and saves the choice to PlayerPrefs.
        AudioListener.volume = 0;
        GameData.soundOff = 1;
        PlayerPrefs.SetInt("soundOff", 1);
        soundOnButton.SetActive(false);
        soundOffButton.SetActive(true);
    }

    public void turnOnSound()
    {
        AudioListener.volume = 1;
        GameData.soundOff = 0;
        PlayerPrefs.SetInt("soundOff", 0);
        soundOnButton.SetActive(true);
        soundOffButton.SetActive(false);
    }

    public void SetQualityMode(bool low)
    {
        // Stored as 1 for low and 0 for high, the values OnEnable compares against.
        GameData.lowQualityMode = low ? 1 : 0;
        graphicsHighButton.SetActive(!low);
        graphicsLowButton.SetActive(low);
    }

    public void SignOut()
    {
        signOutButton.SetActive(false);
    }

    public void OnEnable()
    {
        if (GameData.soundOff == 1)
        {
            soundOnButton.SetActive(false);
            soundOffButton.SetActive(true);
        }
        else
        {
            soundOnButton.SetActive(true);
            soundOffButton.SetActive(false);
        }
        graphicsHighButton.SetActive(GameData.lowQualityMode == 0);
        graphicsLowButton.SetActive(GameData.lowQualityMode == 1);
        if (GameServiceManager.Instance.IsConnected())
        {
            signOutButton.SetActive(true);
        }
        else
        {
            signOutButton.SetActive(false);
        }
    }
}
