/*
 * Handles the character menu's entry and play button, using the menu's selected character to
 * decide whether to reuse the current play scene or load it again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterMenuController : MonoBehaviour
{
    public GameController gc;
    public static bool scrollMakeSound = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Open()
    {
        GameData.newCharacterAvailable = 0;
    }

    public void Dismiss()
    {

    }

    public void PlayPressed()
    {
        // If the same character is chosen, only the play menu opens; a different one is saved
        // first, then the scene reloads.
        if (GameData.curCharacter == (int)MenuCharacter.selectedInMenu)
        {
            gc.OpenPlayMenu(false);
        }
        else
        {
            GameData.curCharacter = (int)MenuCharacter.selectedInMenu;
            Application.LoadLevel("Play");
            gc.OpenPlayMenu(true);
        }
    }
}
