/*
 * Shows "+N" and plays the attached animation; CoinText activates the object before Play, and
 * Disable hides it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlusCoins : MonoBehaviour
{
    public Text coinsText;

    public void Play(int numCoins)
    {
        coinsText.text = "+" + numCoins;
        GetComponent<Animation>().Play();
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
