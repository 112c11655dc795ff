/*
 * Drives the character menu's info panel for one character model. When MenuItemPicker sends
 * OnSelected, it records the character in the shared static selectedInMenu, shows its name and
 * stats, and sets the unlock buttons. These are either a single PLAY or price button, or a
 * two-choice pair of store price and coins or video count. A successful purchase unlocks the
 * character in GameData and redraws the panel. CharacterMenuController reads the static selection
 * when play is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuCharacter : MonoBehaviour
{
    /// <summary>
    /// Shared by all character entries in the menu; the most recently selected one wins, and
    /// UpdateGUI skips any character that is not this value.
    /// </summary>
    public static CharacterType selectedInMenu;
    public CharacterType characterType;
    public string name;
    public GameObject[] hideUIItems;
    public Text nameObj;
    public GameObject button1;
    public GameObject button2;
    public GameObject button3;


    public Color greenCol;
    public Color blueCol;
    public Color orangeCol;
    public GameObject dailyPrize;
    public Image coin1;
    public Image coin2;
    public Image vid;

    [SerializeField] Text healthText;
    [SerializeField] Text damageText;
    [SerializeField] Text speedText;
    Text button1Text;
    Text button2Text;
    Text button3Text;

    /// <summary>
    /// Guards against repeated OnSelected messages; the picker sends one only on a new hit, and
    /// OnDeselected clears it.
    /// </summary>
    bool isSelected;
    GameController gc;

    // Use this for initialization
    void Start()
    {
        gc = GameController.GetGameController();
        button1Text = button1.GetComponentInChildren<Text>();
        button2Text = button2.GetComponentInChildren<Text>();
        button3Text = button3.GetComponentInChildren<Text>();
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
        selectedInMenu = characterType;
        nameObj.text = name;
        foreach (GameObject go in hideUIItems)
        {
            go.SetActive(false);
        }
        UpdateGUI();
        // While scrollMakeSound is false the selection is silent; it is set true afterwards, so
        // later selections make the flick sound.
        if (CharacterMenuController.scrollMakeSound)
        {
            SoundsManager.PlaySound(SoundType.FLICK, 0.5f);
        }
        CharacterMenuController.scrollMakeSound = true;
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
    }

    void UpdateGUI()
    {
        // Both selection and purchase call this, but only the character currently selected in the
        // menu redraws the shared panel.
        if (characterType != selectedInMenu)
            return;
        // Coin and video icons start hidden, and only the branches that need one switch it back
        // on.
        coin1.gameObject.SetActive(false);
        coin2.gameObject.SetActive(false);
        vid.gameObject.SetActive(false);
        if (GameData.IsCharacterUnlocked(characterType))
        {
            // Unlocked characters get a single green PLAY button.
            SetUnlockButtons(true, "PLAY", "", greenCol, blueCol);
        }
        else
        {
            // When single is true, button1 alone shows text1. When it is false, button2 shows
            // text1 beside button3, which shows text2: a coin price, FREE or a video count.
            switch (characterType)
            {
                case CharacterType.OWEN:
                    SetUnlockButtons(false, Purchaser.Instance().GetProductPrice("jh2_character_owen"), "FREE", greenCol, blueCol);
                    break;
                case CharacterType.CLAIRE:
                    SetUnlockButtons(true, "1000", "", blueCol, blueCol);
                    coin1.gameObject.SetActive(true);
                    break;
                case CharacterType.SCIENTIST:
                    SetUnlockButtons(true, "DIAMOND\nMEMBERSHIP", "", blueCol, blueCol);
                    break;
                case CharacterType.MECH:
                    SetUnlockButtons(true, Purchaser.Instance().GetProductPrice("jh2_legend_mech"), "", blueCol, blueCol);
                    break;
                case CharacterType.HUNTER:
                    SetUnlockButtons(true, "6000", "", blueCol, blueCol);
                    coin1.gameObject.SetActive(true);
                    break;
                case CharacterType.RAPTOR:
                    SetUnlockButtons(true, "FREE", "", blueCol, blueCol);
                    break;
                case CharacterType.KID:
                    SetUnlockButtons(false, Purchaser.Instance().GetProductPrice("jh2_character_kid"), "5500", greenCol, blueCol);
                    coin2.gameObject.SetActive(true);
                    break;
                case CharacterType.BUSINESS:
                    SetUnlockButtons(true, "4000", "", blueCol, blueCol);
                    coin1.gameObject.SetActive(true);
                    break;
                case CharacterType.MOTORCYCLE:
                    // The second choice shows how many unlock videos remain, read from PlayerPrefs
                    // with 25 when the key is absent.
                    SetUnlockButtons(false, Purchaser.Instance().GetProductPrice("jh2_character_motorcycle"), PlayerPrefs.GetInt("numUnlockVidsLeft", 25).ToString(), greenCol, blueCol);
                    vid.gameObject.SetActive(true);
                    break;
                case CharacterType.ROCK:
                    SetUnlockButtons(true, "BUY", "", blueCol, blueCol);
                    break;
                case CharacterType.FLAMER:
                    SetUnlockButtons(true, "13000", "", blueCol, blueCol);
                    coin1.gameObject.SetActive(true);
                    break;
                case CharacterType.GROUNDSKEEPER:
                    SetUnlockButtons(false, Purchaser.Instance().GetProductPrice("jh2_character_groundskeeper"), "16000", greenCol, blueCol);
                    coin2.gameObject.SetActive(true);
                    break;
                case CharacterType.JACK:
                    SetUnlockButtons(true, "20000", "", blueCol, blueCol);
                    coin1.gameObject.SetActive(true);
                    break;
                case CharacterType.LARA:
                    SetUnlockButtons(false, Purchaser.Instance().GetProductPrice("jh2_character_lara"), "8500", greenCol, blueCol);
                    coin2.gameObject.SetActive(true);
                    break;
                case CharacterType.INDIANA:
                    SetUnlockButtons(false, Purchaser.Instance().GetProductPrice("jh2_character_indiana"), "5500", greenCol, blueCol);
                    coin2.gameObject.SetActive(true);
                    break;
                case CharacterType.TUROK:
                    SetUnlockButtons(false, Purchaser.Instance().GetProductPrice("jh2_character_turok"), "15000", greenCol, blueCol);
                    coin2.gameObject.SetActive(true);
                    break;
                case CharacterType.DILOPHASAURUS:
                    SetUnlockButtons(true, "BUY", "", blueCol, blueCol);
                    break;
            }
        }
        // Stats are refreshed for every selected character, locked or not.
        healthText.text = GameData.GetCharacterHealth(characterType).ToString();
        damageText.text = GameData.GetCharacterDamage(characterType).ToString();
        speedText.text = GameData.GetCharacterSpeed(characterType).ToString();
    }

    /// <summary>
    /// Any unlock layout hides the daily prize; button1 and button2 share text1 and col1, so only
    /// one of them is visible at a time.
    /// </summary>
    void SetUnlockButtons(bool single, string text1, string text2, Color col1, Color col2)
    {
        dailyPrize.SetActive(false);
        button1.SetActive(single);
        button2.SetActive(!single);
        button3.SetActive(!single);
        button1Text.text = button2Text.text = text1;
        button3Text.text = text2;
        button1.GetComponent<Image>().color = button2.GetComponent<Image>().color = col1;
        button3.GetComponent<Image>().color = col2;
    }

    /// <summary>
    /// Shows the daily prize and hides all three unlock buttons, the reverse of SetUnlockButtons.
    /// </summary>
    void ShowDailyPrizeText()
    {
        dailyPrize.SetActive(true);
        button1.SetActive(false);
        button2.SetActive(false);
        button3.SetActive(false);
    }

    void OnDeselected()
    {
        isSelected = false;
    }

    /// <summary>
    /// Ignored unless this character is the one in the selection spot.
    /// </summary>
    public void PlayPressed()
    {
        if (!isSelected)
            return;
        GameData.curCharacter = (int)characterType;
    }

    /// <summary>
    /// Unlocks in GameData before redrawing, so UpdateGUI takes the unlocked branch and shows PLAY.
    /// </summary>
    public void PurchaseSucceeded()
    {
        GameData.UnlockCharacter(characterType);
        SoundsManager.PlaySound(SoundType.CHACHING, 1.0f);
        UpdateGUI();
    }
}
