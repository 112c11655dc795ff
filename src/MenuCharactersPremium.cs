/*
 * Shows the premium-character panel for one character when the picker selects it: its name, a
 * two-line description, and either a play button if the character is unlocked or the network-error
 * text if not. PurchaseSucceeded unlocks the character and redraws the same panel.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuCharactersPremium : MonoBehaviour
{
    public CharacterType type;
    public string name;
    public string description;
    public string description2;
    public GameObject premiumItemUI;
    public GameObject[] hideUIItems;
    public Text priceObj;
    public Text nameObj;
    public Text descriptionObj;
    public GameObject playButton;
    public GameObject buyButton;
    public int unibillIndx;
    public Text networkErrorText;
    public bool isOnSale;
    public Text saleText;

    bool isSelected;
    public CoinText coinText;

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
        if (isSelected)
            return;
        isSelected = true;
        MenuCharacter.selectedInMenu = type;
        nameObj.text = name;
        // The two description fields are joined with the platform's newline so they show as two
        // lines.
        descriptionObj.text = description + Environment.NewLine + description2;
        premiumItemUI.SetActive(true);
        foreach (GameObject go in hideUIItems)
        {
            go.SetActive(false);
        }
        UpdateUI();
        if (CharacterMenuController.scrollMakeSound)
        {
            SoundsManager.PlaySound(SoundType.FLICK, 0.5f);
        }
        CharacterMenuController.scrollMakeSound = true;
    }

    void UpdateUI()
    {
        // Locked characters never get the buy button here; both buttons are hidden, the error text
        // shows, and the sale label is cleared.
        if (!GameData.IsCharacterUnlocked(type))
        {
            playButton.SetActive(false);
            buyButton.SetActive(false);
            networkErrorText.gameObject.SetActive(true);
            saleText.text = "";
        }
        else
        {
            buyButton.SetActive(false);
            playButton.SetActive(true);
            networkErrorText.gameObject.SetActive(false);
        }
    }

    void OnDeselected()
    {
        isSelected = false;
    }

    public void BuyPressed()
    {
        if (!isSelected)
            return;
    }

    /// <summary>
    /// Unlocking first makes UpdateUI take the unlocked branch, hiding the error text and showing
    /// play.
    /// </summary>
    public void PurchaseSucceeded()
    {
        GameData.UnlockCharacter(type);
        UpdateUI();
    }
}
