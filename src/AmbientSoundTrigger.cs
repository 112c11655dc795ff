/*
 * Spawns one-shot trigger objects from a Resources prefab; each switches the ambient soundscape
 * when something enters it, then removes itself.
 */
using UnityEngine;

public class AmbientSoundTrigger : MonoBehaviour {
	private SoundscapeType soundscapeType;
	private static string prefabPath = "Prefabs/Effects/AmbientSoundTrigger";
	private static Object prefab;

	public static Object Prefab () {
		// The prefab is loaded once and then served from the static cache.
		if (prefab != null) {
			return prefab; 
		}
		prefab = Resources.Load(prefabPath);
		return prefab; 
	}

	public static AmbientSoundTrigger Create (int index, SoundscapeType soundscapeType) {
		GameObject go = (GameObject) Instantiate(Prefab()); 
		AmbientSoundTrigger ast = go.GetComponent<AmbientSoundTrigger>();
		// Each index moves the trigger one unit along world forward from the prefab's position.
		ast.transform.position += index * Vector3.forward;
		ast.soundscapeType = soundscapeType;
		return ast; 
	}

	void OnTriggerEnter() {
		Debug.Log("Soundscape trigger changing soundscape to " + soundscapeType);
		AmbientSoundManager.ChangeSoundscape(soundscapeType);
		// Destroyed after the first entry, so each trigger fires only once.
		Destroy(gameObject);
	}
}
