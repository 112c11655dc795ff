/*
 * Opens store, social and video pages with Application.OpenURL. The Facebook button tries the app
 * link first. One second later it falls back to the web page, unless the application was paused
 * and resumed in that time, which OnApplicationPause reports through gotPressed and leftApp.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpenAppLink : MonoBehaviour
{
    string iosAppUrl = "https://apps.example/ios/jurassic-hopper";
    string andAppUrl = "https://apps.example/android/jurassic-hopper";
    string amzAppUrl = "http://apps.example/amazon/jurassic-hopper";

    string fbId = "FACEBOOK_PAGE_ID";

    string twiterUrl = "https://social.example/studio";

    string youtubeUrl = "https://video.example/channel/studio";

    bool gotPressed;
    bool leftApp;

    // Use this for initialization
    void Start()
    {
    }

    public void OpenAppUrl()
    {
        Application.OpenURL(andAppUrl);
    }

    public void OpenFBUrl()
    {
        StartCoroutine(OpenFacebookPage());
        gotPressed = true;
    }

    /// <summary>
    /// A resume after the button press counts as having left for the app.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus && gotPressed)
        {
            gotPressed = false;
            leftApp = true;
        }
    }

    IEnumerator OpenFacebookPage()
    {
        Application.OpenURL("fb://profile/" + fbId);
        // The one-second wait is the window in which a pause and resume must happen for the app
        // link to count as opened.
        yield return new WaitForSeconds(1.0f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            // Leaving for the browser is not the app opening.
            gotPressed = false;
            Application.OpenURL("https://www.facebook.com/" + fbId);
        }
    }

    public void OpenTwitterUrl()
    {
        Application.OpenURL(twiterUrl);
    }

    public void OpenYoutubeUrl()
    {
        Application.OpenURL(youtubeUrl);
    }
}
