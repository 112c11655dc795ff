using UnityEngine;
using InControl;

public class GamePadButtonsScreen : MonoBehaviour {

    public GameObject gamePadButtonsObj;

    private void Update()
    {
        // Destroy takes effect at the end of the frame, so the input check below is skipped by
        // returning.
        if(PlayerPrefs.HasKey("seenButtonControls"))
        {
            Destroy(gameObject);
            return;
        }

        if(InputManager.ActiveDevice.AnyButton.WasPressed ||
            InputManager.ActiveDevice.LeftStick.WasPressed ||
            InputManager.ActiveDevice.RightStick.WasPressed ||
            InputManager.ActiveDevice.DPad.WasPressed)
        {
            // The first input from any device shows the hints object, then this prompt is removed.
            gamePadButtonsObj.SetActive(true);
            Destroy(gameObject);
        }
    }
}
