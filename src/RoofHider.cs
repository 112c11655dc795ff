using UnityEngine;

/// <summary>
/// Hides roofs under certain parameters.
/// </summary>
public class RoofHider : MonoBehaviour
{
    /// <summary>
    /// How much the z coordinate should be shifted by for the roof to block the player's view.
    /// </summary>
    public float zOffset;

    /// <summary>
    /// Min distance that we deem blocking-appropriate for the player.
    /// </summary>
    private const float minDistance = 2.0f;
    /// <summary>
    /// Max distance that we deem blocking inappropriate for the player.
    /// </summary>
    private const float maxDistance = 4.0f;
    /// <summary>
    /// The minimum alpha value that the roof can have.
    /// </summary>
    private const float minAlpha = 0.0f;
    /// <summary>
    /// The offsets of relative to the camera that we compute.
    /// </summary>
    private const float orthoOffset = 2.0f;
    /// <summary>
    /// The offset of the player relative to its position from the camera.
    /// </summary>
    private const float playerOffset = -2.5f;

    /// <summary>
    /// The main player.
    /// </summary>
    private MainPlayer player;

    /// <summary>
    /// Called when the object is instantiated.
    /// </summary>
    private void Start()
    {
        player = MainPlayer.Instance;
        // The roof is moved 2 units toward the camera once, at start.
        transform.position += -Camera.main.transform.forward * orthoOffset;
    }

    /// <summary>
    /// Hides the roof if the player is too close to the camera and fades it in if the player is far from the camera.
    /// </summary>
    private void Update()
    {
        if (player == null)
            return;

        // Calculate distance between player and roof, clamp it 
        float dist = Mathf.Abs((transform.position.z + zOffset) - (player.transform.position.z + playerOffset));
        // Distance is clamped to 2..4 and mapped onto 0..1; for example a distance of 3 gives 0.5
        // and an alpha of 0.5.
        float pct = (Mathf.Max((Mathf.Min(dist, maxDistance)), minDistance) - minDistance) / 2.0f;
        float alpha = pct * 1.0f;

        foreach (Renderer rend in GetComponentsInChildren<Renderer>())
        {
            // Reading .material creates a separate material for each renderer, so only this roof
            // fades.
            Color c = rend.material.color;
            c.a = alpha;
            rend.material.color = c;
        }
    }
}
