/*
 * When the window is shown, it hides the ad button for diamond members and moves the claim button
 * to an alternate spot; for everyone else it restores the button's original spot.
 */
using UnityEngine;

public class ReturnRewardWindow : MonoBehaviour {

    [SerializeField]
    private GameObject adButton;

    [SerializeField]
    private Transform claimAltPos;

    [SerializeField]
    private Transform claimPos;

    private Vector3 originalPos;

    private void Awake()
    {
        // Captured once, so the position can be restored after a diamond member's visit has moved
        // it.
        originalPos = claimPos.position;
    }

    void OnEnable()
    {
        adButton.SetActive(!Purchaser.Instance().IsDiamondMember());
        if (Purchaser.Instance().IsDiamondMember())
        {
            claimPos.position = claimAltPos.position;
        } else
        {
            claimPos.position = originalPos;
        }
    }
}
