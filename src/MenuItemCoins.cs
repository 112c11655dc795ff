/*
 * Shows one coin pack in the coin store when the picker selects it. The pack is labelled with its
 * coin count, and the network-error text shows instead of the pay button. A successful purchase
 * hands numCoins to CoinText for the count-up.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuItemCoins : MonoBehaviour
{
    public int numCoins;
    public int unibillIndx;
    public Text priceObj;
    public Text nameObj;
    public CoinText coinText;

    public Text networkErrorText;
    public GameObject payButton;

    bool isSelected;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnSelected()
    {
        // The label and buttons are reset on every OnSelected, before the repeat guard.
        nameObj.text = "" + numCoins + " Coins";
        payButton.SetActive(false);
        networkErrorText.gameObject.SetActive(true);
        if (isSelected)
            return;
        isSelected = true;
        if (CoinsMenuController.scrollMakeSound)
        {
            SoundsManager.PlaySound(SoundType.FLICK, 0.5f);
        }
        CoinsMenuController.scrollMakeSound = true;
    }

    void OnDeselected()
    {
        isSelected = false;
    }

    public void BuyPressed()
    {
    }

    public void PurchaseSucceeded()
    {
        coinText.GetCoins(numCoins);
    }
}
