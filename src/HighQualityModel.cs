using UnityEngine;

public class HighQualityModel : MonoBehaviour {

    void Start()
    {
        // Destroy if not in high quality.
        if (GameData.lowQualityMode == 1)
        {
            Destroy(gameObject);
        }
    }
}
