/*
 * Shows the trophy-unlock panel for one character when MenuItemPicker selects it. It records the
 * character as the menu selection, hides other UI and shows the trophy model. It then offers play
 * if the character is unlocked, or a collected-over-needed trophy count otherwise. OnDeselected
 * hides the trophy again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuCharacterTrophy : MonoBehaviour
{
    public CharacterType type;
    public string name;
    public GameObject trophyItemUI;
    public GameObject[] hideUIItems;
    public Text priceObj;
    public Text nameObj;
    public GameObject trophy;
    public GameObject playButton;
    bool isSelected;


    // Use this for initialization
    void Start()
    {
    }

    void OnSelected()
    {
        if (isSelected)
            return;
        isSelected = true;
        MenuCharacter.selectedInMenu = type;
        nameObj.text = name;
        trophyItemUI.SetActive(true);
        foreach (GameObject go in hideUIItems)
        {
            go.SetActive(false);
        }
        trophy.SetActive(true);
        int curTrophies = GameData.GetCharacterTrophiesCollected(type);
        if (GameData.IsCharacterUnlocked(type))
        {
            playButton.SetActive(true);
            priceObj.gameObject.SetActive(false);
        }
        else
        {
            playButton.SetActive(false);
            priceObj.gameObject.SetActive(true);
            // For example, 3 of 10 trophies shows "3 / 10".
            priceObj.text = "" + curTrophies + " / " + GameData.GetCharacterTrophiesNeeded(type);
        }
        // The flick sound is skipped only while the shared scroll flag is still false.
        if (CharacterMenuController.scrollMakeSound)
        {
            SoundsManager.PlaySound(SoundType.FLICK, 0.5f);
        }
        CharacterMenuController.scrollMakeSound = true;
    }

    void OnDeselected()
    {
        isSelected = false;
        trophy.SetActive(false);
    }
}
