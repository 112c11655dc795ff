using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Blinks an Image between its starting color and flashColor while flashing is on; flashing is on
/// by default.
/// </summary>
public class ButtonFlash : MonoBehaviour
{
    public Color flashColor;
    public float flashOn = 0.16f;
    public float flashOff = 0.3f;
    private Color originalColor;
    private Image image;
    private float changeTime;
    private bool isColor1;
    private bool isFlashing = true;

    void Start()
    {
        image = GetComponent<Image>();
        originalColor = image.color;
    }

    public void StartFlashing()
    {
        isFlashing = true;
    }
    public void StopFlashing()
    {
        isFlashing = false;
    }

    void Update()
    {
        if (!isFlashing)
            return;
        // The current color decides which delay applies: flashOff is how long the original color is
        // held, flashOn how long flashColor is held.
        if ((isColor1 && Time.time - changeTime >= flashOff) || (!isColor1 && Time.time - changeTime >= flashOn))
        {
            if (isColor1)
            {
                image.color = flashColor;
                isColor1 = false;
            }
            else
            {
                image.color = originalColor;
                isColor1 = true;
            }
            changeTime = Time.time;
        }
    }

    /// <summary>
    /// Each enable restarts the cycle on the original color, so the first switch to flashColor
    /// comes flashOff seconds later.
    /// </summary>
    void OnEnable()
    {
        isColor1 = true;
        changeTime = Time.time;
    }
}
