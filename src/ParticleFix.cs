/*
 * Wraps the ParticleSystem on the same object, and each method does nothing when that system is
 * absent. Play returns early when disableOnLowQuality is set and low-quality mode is 1.
 */
using UnityEngine;

public class ParticleFix : MonoBehaviour {

	public bool playOnAwake;
	public bool clearOnEveryPlay;
	private const float smallInterval = 0.005f;
	private bool firstPlay = true;
	
	public bool disableOnLowQuality;
	
	// Use this for initialization
	void Awake () {
		if (GetComponent<ParticleSystem>() != null) {
			if (playOnAwake) {
				Play(true);
			}
		}
	}
	
	public void Play(bool withChildren=true) {
		if (disableOnLowQuality && GameData.lowQualityMode == 1) {
			return;
		}
		
		if (GetComponent<ParticleSystem>() != null) {
				
			// The first play, or every play when clearOnEveryPlay is set, restarts the system with
			// a 0.005-second simulated step before playing.
			if (firstPlay || clearOnEveryPlay) {
				GetComponent<ParticleSystem>().Simulate(smallInterval, true, true);
			}
			
			GetComponent<ParticleSystem>().Play(withChildren);
			
			firstPlay = false;
		}
	}
	
	public void Stop(bool withChildren=true) {
		if (GetComponent<ParticleSystem>() != null) {
			GetComponent<ParticleSystem>().Stop();
		}
	}
	
	public void Emit(int n) {
		if (GetComponent<ParticleSystem>() != null) {
			GetComponent<ParticleSystem>().Emit(n);
		}
	}
	
	public void SetEmission(int emission) {
		if (GetComponent<ParticleSystem>() != null) {
			GetComponent<ParticleSystem>().emissionRate = emission;
		}
	}
	
	public bool IsPlaying() {
		if (GetComponent<ParticleSystem>() != null) {
			return GetComponent<ParticleSystem>().isPlaying;
		}
		return false;
	}
}
