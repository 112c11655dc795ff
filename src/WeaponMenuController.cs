using UnityEngine;
using UnityEngine.SceneManagement;

public class WeaponMenuController : MonoBehaviour
{
    public ScrollBox3D scrollBox;
    public static bool scrollMakeSound = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Opening the weapon menu asks the scroll box to reset its position each time.
    /// </summary>
    public void Open()
    {
        scrollBox.ResetScrollPos();
    }
}
