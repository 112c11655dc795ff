using UnityEngine;

/// <summary>
/// Dino that closes in like a melee enemy but, at the end of its warning, spits a projectile along
/// its facing instead of striking.
/// </summary>
public class Dilophosaurus : Melee {

	public Transform mouthTransform;
	public GameObject spitProjectile;
	public AudioClip spitAudio;

	public static Dilophosaurus Create(Slice slice, int x) {
		return (Dilophosaurus)Place(PrefabFactory.Instance.CreateDilophosaurus(), slice, x);
	}

	protected override void Strike() {
		GameObject spitObject = Instantiate(spitProjectile) as GameObject;
		EnemyProjectile spit = spitObject.GetComponent<EnemyProjectile>();
		spit.Init(mouthTransform.position, transform.forward, this);
		if (spitAudio != null) {
			GetComponent<AudioSource>().PlayOneShot(spitAudio);
		}
	}
}
