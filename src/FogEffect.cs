/*
 * Gives cached, lazily found access to the scene's FogEffect and its ParticleSystem. Starting
 * plays the particles only when low settings are off, while stopping always runs.
 */
using UnityEngine;

public class FogEffect : MonoBehaviour {

	static FogEffect _instance;
	public static FogEffect Instance{
		get{
			if (_instance == null) {
				_instance = FindObjectOfType<FogEffect> ();
			}
			return _instance;
		}
	}

	ParticleSystem _particleSystem;
	ParticleSystem particleSystem{
		get{
			if (_particleSystem == null) {
				_particleSystem = GetComponent<ParticleSystem> ();
			}
			return _particleSystem;
		}
	}

	public void StartEffect(){
		if (!QualityController.lowSettings) {
			particleSystem.Play ();
		}
	}

	public void StopEffect(){
		particleSystem.Stop ();
	}
}
