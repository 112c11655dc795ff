/*
 * Caches its own transform on Start; Update does no work.
 */
using UnityEngine;

public class AudioListenerScript : MonoBehaviour {
	public Transform follow;
	private Transform thisTransform;

	void Start () {
		thisTransform = transform;
	}
	
	void Update () {
	}
}
