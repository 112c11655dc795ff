/*
 * Displays the player's coin total and animates coin gains. GetCoins adds the coins to GameData at
 * once. Update then counts the shown number up from the old total in steps of random length,
 * playing a coin clip at most every soundFrequency seconds, until it reaches the new total. After
 * that it goes back to showing the stored value. Awake publishes the component through a static
 * accessor.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CoinText : MonoBehaviour
{
    public PlusCoins plusCoins;
    public AudioClip coinSound;
    public AudioClip coinSound2;
    public int getCoinTime = 2;
    public float soundFrequency = 0.5f;
    float period = 0.025f;
    int increment = 1;
    static CoinText instance;
    Text coinText;

    bool gettingCoins;
    int originalNum;
    int coinsToAdd;
    int count;
    float frameTime;
    float soundTime = -1;
    float origPeriod = 0.025f;

    public static CoinText Instance()
    {
        return instance;
    }
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        coinText = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!gettingCoins)
        {
            coinText.text = "" + GameData.GetNumCoins();
        }
        else
        {
            if (Time.time - frameTime > period)
            {
                // Each step waits 0.015 to 0.035 seconds, since Random.value spans 0 to 1 and
                // shifts origPeriod by -0.01 to +0.01.
                period = origPeriod + UnityEngine.Random.value * 0.02f - 0.01f;
                count += increment;
                frameTime = Time.time;
                // The last step may overshoot, so the count is clamped to the exact target.
                if (count >= originalNum + coinsToAdd)
                {
                    gettingCoins = false;
                    count = originalNum + coinsToAdd;
                }
                coinText.text = "" + count;
                if (gettingCoins)
                {
                    if (soundTime > 0 && Time.time - soundTime > soundFrequency)
                    {
                        GetComponent<AudioSource>().PlayOneShot(UnityEngine.Random.Range(0, 2) == 0 ? coinSound : coinSound2, 0.7F);
                        soundTime = Time.time;
                    }
                }
            }
        }
    }

    void FixedUpdate()
    {

    }

    public void GetCoins(int getCoins)
    {
        SoundsManager.PlaySound(SoundType.CHACHING, 1.0f);
        GetComponent<AudioSource>().PlayOneShot(UnityEngine.Random.Range(0, 2) == 0 ? coinSound : coinSound2, 0.7F);
        gettingCoins = true;
        // The old total is read before AddCoins so that the count-up starts from it.
        originalNum = GameData.GetNumCoins();
        GameData.AddCoins(getCoins);
        coinsToAdd = getCoins;
        count = originalNum;
        frameTime = soundTime = Time.time;

        // Steps are sized for roughly 8, 12 or 20 steps by amount: 500 coins gives an increment of
        // 41 and reaches the target after 13 steps.
        if (getCoins < 300)
        {
            increment = getCoins / 8;
        }
        else if (getCoins > 1400)
        {
            increment = getCoins / 20;
        }
        else
        {
            increment = getCoins / 12;
        }

        // Amounts under 8 would divide to 0, so the increment is raised to 1.
        if (increment <= 0)
        {
            increment = 1;
        }

        if (plusCoins)
        {
            plusCoins.gameObject.SetActive(true);
            plusCoins.Play(getCoins);
        }
    }
}
