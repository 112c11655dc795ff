/*
 * Plays a creak on collision when the AudioSource is idle, stepping through the clips in order
 * from a random starting index.
 */
using UnityEngine;

public class SwingCreaker : MonoBehaviour {
	public AudioClip [] creakSounds;
	int creakSoundIndex;
	
	void Awake()
	{
		// With an empty array this is Range(0, 0), which returns 0.
		creakSoundIndex = UnityEngine.Random.Range(0, creakSounds.Length);
	}
	
	void OnCollisionEnter()
	{
		// No new creak starts while one is still playing.
		if (GetComponent<AudioSource>() != null && !GetComponent<AudioSource>().isPlaying && creakSounds.Length>0)
		{
			GetComponent<AudioSource>().PlayOneShot(creakSounds[creakSoundIndex]);
			creakSoundIndex = (creakSoundIndex+1)%creakSounds.Length; // just pre-randomized to go otta order on next usage;
		}
	}
}
