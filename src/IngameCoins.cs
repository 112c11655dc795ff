/*
 * Displays the player's coin count in a UI Text on the same object. The count is filled from
 * GameData at Start and refreshed through the static UpdateCoins.
 */
using UnityEngine;

public class IngameCoins : MonoBehaviour {

	private static IngameCoins _instance;
    private UnityEngine.UI.Text _text;

    void Start()
    {
        text.text = GameData.GetNumCoins().ToString();
    }

	public static void UpdateCoins(int numCoins) {
		// The instance is found by a scene search on the first call and then cached; when no
		// instance exists, the update is dropped.
		if(_instance == null) { _instance = GameObject.FindObjectOfType<IngameCoins>(); }

		if (_instance != null)
            _instance.updateCoins(numCoins);
	}

	protected void updateCoins(int numCoins) {
        text.text = numCoins.ToString();
    }

   
    /// <summary>
    /// Fetched lazily, so updateCoins works even when it is called before Start.
    /// </summary>
    UnityEngine.UI.Text text
    {
        get
        {
            if(_text == null)
            {
                _text = GetComponent<UnityEngine.UI.Text>();
            }

            return _text;
        }
    }
}
