using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Updates the score and top score labels every frame from GameData.
/// </summary>
public class ScoreText : MonoBehaviour
{
    public Text topScore;
    Text score;

    // Use this for initialization
    void Start()
    {
        score = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        score.text = "" + GameData.GetScore();
        topScore.text = "TOP " + GameData.GetTopScore();
    }
}
