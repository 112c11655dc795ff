/*
 * Crossfades between four ambient AudioSources. ChangeSoundscape reaches the scene's manager
 * through a static field set in Awake. The first request starts at full volume; later ones start
 * the new source silent, and Update fades the current source out and the new one in until they
 * swap.
 */
using UnityEngine;

public class AmbientSoundManager : MonoBehaviour {
	/// <summary>
	/// Volume units per second, so a full crossfade from 1 to 0 takes 2 seconds.
	/// </summary>
	private const float crossfadeSpeed = 0.5f;

	public AudioSource graveyardSource;
	public AudioSource woodsSource;
	public AudioSource prisonSource;
	public AudioSource townSource;

	private AudioSource currentSource;
	private AudioSource nextSource;

	private static AmbientSoundManager asm;

	public static void ChangeSoundscape(SoundscapeType sst) {
		// Calls made before any manager has awakened are ignored.
		if (asm == null) {
			return;
		}

		AudioSource targetSource = null;

		switch(sst) {
			case SoundscapeType.Graveyard:
				targetSource = asm.graveyardSource;
				break;
			case SoundscapeType.Prison:
				targetSource = asm.prisonSource;
				break;
			case SoundscapeType.Town:
				targetSource = asm.townSource;
				break;
			case SoundscapeType.Woods:
				targetSource = asm.woodsSource;
				break;
			default:
				return;
		}

		// With nothing playing yet, the target starts at once with no fade.
		if (asm.currentSource == null) {
			asm.currentSource = targetSource;
			asm.currentSource.volume = 1f;
			asm.currentSource.Play();
		} else if (targetSource != asm.currentSource) {
			// A request made during a fade replaces the incoming source, which is paused.
			if (asm.nextSource != null) {
				asm.nextSource.Pause();
			}
			asm.nextSource = targetSource;
			asm.nextSource.volume = 0f;
			asm.nextSource.Play();
		}
	}

	// Use this for initialization
	void Awake () {
		asm = this;
	}
	
	// Update is called once per frame
	void Update () {
		if (nextSource != null) {
			currentSource.volume = Mathf.MoveTowards(currentSource.volume,0,Time.deltaTime * crossfadeSpeed);
			nextSource.volume = Mathf.MoveTowards(nextSource.volume,1,Time.deltaTime * crossfadeSpeed);

			// MoveTowards lands exactly on its target, so these equality checks become true. Both
			// fades move at the same rate and finish on the same frame when they start from 1 and
			// 0.
			if (currentSource.volume == 0f && nextSource.volume == 1f) {
				currentSource.Pause();
				currentSource = nextSource;
				nextSource = null;
      }
		}
	}
}
