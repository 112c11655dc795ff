/*
 * Plays one-shot clips through this object's AudioSource; the static methods reach it through the
 * instance set in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundsManager : MonoBehaviour {
	AudioSource aud;
	/// <summary>
	/// Holds 21 slots by default; the inspector can override this.
	/// </summary>
	public AudioClip [] sounds = new AudioClip[21]; 


	public static SoundsManager instance{ get; private set; }

	void Awake() {
		instance  = this;
	}

	// Use this for initialization
	void Start () {
		aud = GetComponent<AudioSource>();
	}
	
	public static void PlaySound(SoundType type, float vol = 1.0f) {
		// The SoundType value is used as the array index, so the enum order must match the clip
		// order.
		instance.aud.PlayOneShot(instance.sounds[(int) type],vol);
	}

	public void PlaySound(int type) {
		aud.PlayOneShot(sounds[type]);
	}

	public static void PlayClip(AudioClip clip, float vol = 1.0f) {
		instance.aud.PlayOneShot(clip,vol);
	}
}
