/*
 * Spawns a ground shock prefab that keeps its damage child active for ttl seconds, then disables
 * it and stops its particles; the object itself is destroyed at four times ttl, so the particles
 * can fade.
 */
using UnityEngine;
using System.Collections;

public class GroundShockEffect : MonoBehaviour {
	public GameObject damage;

	float ttl;

	public static GroundShockEffect Create (Vector3 position, float time) {
		GameObject gameObject = PrefabFactory.Instance.CreateGroundShockEffect ();

		GroundShockEffect shockEffect = gameObject.GetComponent<GroundShockEffect> ();
		shockEffect.transform.position = position;
		shockEffect.ttl = time;

		Destroy (gameObject, time * 4.0f);

		return shockEffect;
	}

	/// <summary>
	/// Start runs after Create has assigned ttl, whereas Awake would run during instantiation
	/// before that. For example, a time of 0.5 stops the effect at 0.5 s and destroys it at 2 s.
	/// </summary>
	void Start () {
		StartCoroutine(WaitAndStop (ttl));	
	}

	IEnumerator WaitAndStop(float waitTime) {
		yield return new WaitForSeconds (waitTime);
		damage.SetActive (false);
		ParticleSystem[] children = GetComponentsInChildren<ParticleSystem> ();
		foreach (ParticleSystem child in children) {
			child.Stop ();
		}
	}
}
