/*
 * Hides this object on the first gamepad button, stick or D-pad press after a delay set on each
 * enable: two seconds if seenButtonControls is not stored, otherwise none.
 */
using UnityEngine;

using InControl;

public class GamePadButtonsThing : MonoBehaviour {

    float dismissTime =0;

    private void OnEnable()
    {
        if(PlayerPrefs.HasKey("seenButtonControls"))
        {
            dismissTime = Time.time;
        }
        else
        {
            dismissTime = Time.time + 2f;
        }
    }
   
    // Update is called once per frame
    void Update () {

        if(InputManager.ActiveDevice.AnyButton.WasPressed ||
            InputManager.ActiveDevice.LeftStick.WasPressed ||
            InputManager.ActiveDevice.RightStick.WasPressed ||
            InputManager.ActiveDevice.DPad.WasPressed)
        {
            // Presses during the delay are ignored, not queued.
            if(Time.time > dismissTime)
            {
                gameObject.SetActive(false);
            }   
        }
	}
}
