/*
 * Shows one heart icon per point of player health by switching the heart panel's children on and
 * off, and plays a blood animation when health drops but stays above zero. Update polls GameData
 * every frame and only redraws when the value has changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeartScript : MonoBehaviour {

    public Animation bloodAnim;
    public Transform heartPanel;

    // Keep track of last health.
    int lastHealth;

    List<GameObject> _hearts = null;
    /// <summary>
    /// Built on first use from the heart panel's direct children, in child order, then cached, so
    /// children added to the panel later are never picked up.
    /// </summary>
    List<GameObject> hearts
    {
        get
        {
            if (_hearts == null)
            {
                _hearts = new List<GameObject>();
                foreach (Transform t in heartPanel)
                {
                    if (t != heartPanel)
                    {
                        _hearts.Add(t.gameObject);
                    }
                }
            }

            return _hearts;
        }
    }

    // Use this for initialization
    void Start() {
      
    }

    // Update is called once per frame
    void Update () {

        // If the player's health changes:
        int numHearts = GameData.playerHealth;
        if (numHearts != lastHealth) {
            ShowHearts (numHearts);
        }

        // If the number of hearts diminished:
        if (lastHealth > numHearts && numHearts > 0)
        {
            bloodAnim.Play();
        }
        lastHealth = numHearts;
    }

    void OnEnable()
    {
        // -1 differs from any non-negative health, so the first Update after enabling redraws the
        // hearts; because -1 is not above the new value, no blood plays then.
        lastHealth = -1;
    }

    void ShowHearts(int numHearts) {
        Debug.LogFormat("ShowHearts {0}", numHearts);
        for (int i=0; i < hearts.Count; i++) {
            // Heart i is shown while health exceeds i; e.g. health 2 with five hearts shows
            // indices 0 and 1 and hides the rest.
            hearts[i].SetActive((numHearts > i));
        }
    }
}
