/*
 * Fills the death screen with the current and best score and routes leaderboard and achievement
 * requests. When the game service is connected, these open directly. Otherwise a sign-in panel
 * appears and the request is remembered until the player confirms or cancels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DeathMenuController : MonoBehaviour
{
    public Animation bottomButtonsAnim;
    public CoinText coinText;
    public GameObject screenshotThumbnailQuad;
    [SerializeField] Text score;
    [SerializeField] Text bestScore;
    public GameObject signInPanel;

    private enum SignInAction
    {
        NONE, // user isn't trying to do anything specific
        LEADERBOARD, // user wants to see the leaderboard
        ACHIEVEMENTS // user wants to see achievements
    };

    /// <summary>
    /// Holds the request remembered by ShowSignInPopUp; HideSignInPopUp resets it to NONE, so a
    /// later DoSignIn with no request opens nothing.
    /// </summary>
    private SignInAction deferredSignInAction = SignInAction.NONE;



    /// <summary>
    /// Refreshes both labels from GameData each time the screen opens.
    /// </summary>
    public void Open(MenuType lastMenuType)
    {
        score.text = GameData.GetScore().ToString();
        bestScore.text = "BEST SCORE: " + GameData.GetTopScore();
    }


    public void ShowLeaderboard()
    {
        if (!GameServiceManager.Instance.IsConnected())
        {
            ShowSignInPopUp(SignInAction.LEADERBOARD);
        }
        else
        {
            GameServiceManager.Instance.ShowTopScores();
        }
    }

    public void ShowAchievements()
    {
        if (!GameServiceManager.Instance.IsConnected())
        {
            ShowSignInPopUp(SignInAction.ACHIEVEMENTS);
        }
        else 
        {
            GameServiceManager.Instance.ShowAchievements();
        }
    }

    private void ShowSignInPopUp(SignInAction signInAction)
    {
        signInPanel.SetActive(true);
        deferredSignInAction = signInAction;
    }

    private void HideSignInPopUp()
    {
        signInPanel.SetActive(false);
        deferredSignInAction = SignInAction.NONE;
    }

    /// <summary>
    /// Opens whichever view was requested before the panel appeared, then hides the panel;
    /// IsConnected is not checked again here.
    /// </summary>
    public void DoSignIn()
    {
        switch(deferredSignInAction)
        {
            case SignInAction.LEADERBOARD:
                GameServiceManager.Instance.ShowTopScores();
                break;

            case SignInAction.ACHIEVEMENTS:
                GameServiceManager.Instance.ShowAchievements();
                break;
            default:
                break;
        }

        HideSignInPopUp();
    }

    public void CancelSignIn()
    {
        HideSignInPopUp();
    }
}
