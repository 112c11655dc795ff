using UnityEngine;

/// <summary>
/// An object whose listed renderers take the ground material of the row it stands in.
/// </summary>
public class Colorable : MonoBehaviour {

    public Renderer[] coloredParts = new Renderer[0];

    public virtual void Color(Material material) {
        for (int i = 0; i < coloredParts.Length; i++) {
            coloredParts[i].material = material;
        }
    }
}
