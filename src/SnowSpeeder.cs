/*
 * Drives the speeder vehicle's sound, collider and particles, while its motion is handled
 * elsewhere. Activate and Deactivate switch the collider and particles and set a volume target.
 * Update fades the volume toward that target at one unit per second, so sound goes from silent to
 * full over one second. SetSpeed sets the speed that scales the push returned by Force.
 */
using UnityEngine;

public class SnowSpeeder : MonoBehaviour {

	public GameObject speeder;
	public AudioClip takeoffSound;
	public AudioClip landingSound; 

	public string takeoffAnim=string.Empty;
	public string landingAnim = string.Empty;
	private float volumeTarget;
	private const float volumeSpeed=1f;
	private float speed;


	void Start () {
		// The speeder starts silent so the first Activate fades in instead of jumping to full
		// volume.
		speeder.GetComponent<AudioSource>().volume = 0f;	
	}

	public void SetSpeed(float spd)
	{
		speed = spd;
	}

	public Vector3 Force()
	{
		// Example: a speed of 11 gives a force of 110 along the facing direction.
		return transform.forward.normalized*speed*10f;
	}

	public void Activate()
	{
		speeder.GetComponent<Collider> ().enabled = true;
		volumeTarget = 1f;
		foreach (ParticleFix p in speeder.GetComponentsInChildren<ParticleFix>()) {
			p.Play (true);
		}
	}

	public void Deactivate()
	{
		speeder.GetComponent<Collider> ().enabled = false;
		volumeTarget = 0f;
		foreach (ParticleFix p in speeder.GetComponentsInChildren<ParticleFix>()) {
			p.Stop (true);
		}
	}

	public void SelectLandingSound()
	{
		if (landingSound == null) {
			return;
		}
		// The source is stopped before the clip is swapped, so the new sound plays from its start.
		speeder.GetComponent<AudioSource> ().Stop ();
		speeder.GetComponent<AudioSource> ().clip = landingSound;
		speeder.GetComponent<AudioSource> ().Play ();
	}

	public void SelectTakeoffSound()
	{
		if (takeoffSound == null) {
			return;
		}
		speeder.GetComponent<AudioSource> ().Stop ();
		speeder.GetComponent<AudioSource> ().clip = takeoffSound;
		speeder.GetComponent<AudioSource> ().Play ();
	}

	public void PlayTakeoffAnimation()
	{
		// An empty animation name skips both the animation and its sound.
		if (takeoffAnim == string.Empty) {
			return;
		}
		GetComponent<Animation> ().Play (takeoffAnim);
		SelectTakeoffSound ();
	}

	public void PlayLandingAnimation()
	{
		if (landingAnim == string.Empty) {
			return;
		}
		GetComponent<Animation> ().Play (landingAnim);
		SelectLandingSound ();
	}
		
	void Update () {
		speeder.GetComponent<AudioSource>().volume = Mathf.MoveTowards(speeder.GetComponent<AudioSource>().volume, volumeTarget, Time.deltaTime*volumeSpeed);	
	}
}
