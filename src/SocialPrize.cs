/*
 * Opens social and store pages and rewards the player for visiting or sharing. Awake stores the
 * instance in a static field returned by Instance(). Opening the Instagram or rating page sets
 * gotPressed, and when the app resumes from pause with that flag set, instaCharacter is granted
 * and its menu hidden. Share shows the native share sheet, and each finished share adds to a
 * stored counter that unlocks sharesCharacter at five.
 */
using UnityEngine;
using System.Collections;
using VoxelBusters.NativePlugins;


public class SocialPrize : MonoBehaviour {
	[SerializeField]
	private string idFacebook = "YOUR_FACEBOOK_PAGE_ID";
	[SerializeField]
	private string urlTwitter = "https://twitter.com/ExampleStudio";
	[SerializeField]
	private string urlDiscord;
	[SerializeField]
	private string urlInstagram = "https://www.instagram.com/examplestudio/";
	/// <summary>
	/// The same link is appended to the share text.
	/// </summary>
	string link = "https://play.google.com/store/apps/details?id=com.examplestudio.jh2";
	[SerializeField]
	private string urlYoutube = "https://www.youtube.com/channel/YOUR_CHANNEL_ID";
	[SerializeField]
	private string urlReddit;
	[SerializeField]
	private MenuCharacter instaCharacter;
	[SerializeField]
	private MenuCharacter sharesCharacter;
	[SerializeField]
	private GameObject instaMenu;
	[SerializeField]
	private GameObject sharesMenu;
    private bool gotPressed;
    public static SocialPrize socialPrize;
    private bool leftApp;

    void Awake()
    {
        // If more than one instance exists, the last one to run Awake is stored.
        socialPrize = this;
    }

    public static SocialPrize Instance()
    {
        return socialPrize;
    }

    public void OpenInstagramForPrize()
    {
        gotPressed = true;
        Application.OpenURL(urlInstagram);
    }


    public void OpenRateUs()
    {
        // The rating flag is stored before the page opens, so it is set even if the player never
        // rates.
        PlayerPrefs.SetInt("DidRateUs", 1);
        gotPressed = true;
        Application.OpenURL(link);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // A resume after either OpenInstagramForPrize or OpenRateUs grants instaCharacter, since
        // both set gotPressed.
        if (pauseStatus == false && gotPressed == true)
        {
            gotPressed = false;
            instaCharacter.PurchaseSucceeded();
            instaMenu.SetActive(false);
            leftApp = true;
        }
    }

    IEnumerator OpenFacebookPage()
    {
        // The page opens after a 0.01-second wait instead of in the same frame.
        yield return new WaitForSeconds(.01f);
        Application.OpenURL("https://www.facebook.com/" + idFacebook);
    }

    public void OpenFacebook()
    {
        StartCoroutine(OpenFacebookPage());
    }
	public void OpenTwitter(){
		Application.OpenURL(urlTwitter);
	}
	public void OpenYoutube(){
		Application.OpenURL (urlYoutube);
	}
	public void OpenDiscord(){
		Application.OpenURL (urlDiscord);
	}
	public void OpenReddit(){
		Application.OpenURL (urlReddit);
	}
	public void OpenInstagram(){
		Application.OpenURL (urlInstagram);
	}

	public void Share()
	{
        // Setup payload
        ShareSheet _shareSheet = new ShareSheet();
		_shareSheet.Text = "Hey! Download this cool game Jurassic Hopper 2! It's hilarious!! Download FOR FREE right now! " + link;
		// Set popover position
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();
		// Show share sheet with specified payload
		NPBinding.Sharing.ShowView(_shareSheet, FinishedSharing);
	}

	private void FinishedSharing(eShareResult _result)
	{
		Debug.Log("Finished sharing\n");
		Debug.Log("Share Result = " + _result);
		// Every callback increases the stored count, whatever _result is.
		PlayerPrefs.SetInt("numSharesDone", PlayerPrefs.GetInt("numSharesDone", 0) + 1);
		// The check runs on every callback, so once the count reaches 5, each later share again
		// hides the menu and calls PurchaseSucceeded.
		if (PlayerPrefs.GetInt("numSharesDone", 0) >= 5)
		{
			sharesMenu.SetActive(false);
			sharesCharacter.PurchaseSucceeded();
		}
	}
}
