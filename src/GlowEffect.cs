/*
 * Spawns a glow effect prefab at a position and destroys it after the given number of seconds.
 */
using UnityEngine;

public class GlowEffect : MonoBehaviour {

	public static GlowEffect Create (Vector3 position, float time) {
		GameObject gameObject = PrefabFactory.Instance.CreateGlowEffect ();
		
		GlowEffect glowEffect = gameObject.GetComponent<GlowEffect> ();
		glowEffect.transform.position = position;
		
		Destroy (gameObject, time);
		
		return glowEffect;
	}
}
