/*
 * An Obstacle whose Break plays the barrel's default animation only once. Explode spawns
 * explosionObject at explosionTransform, or at the barrel if that is unset. StartFire and StopFire
 * start or stop every child ParticleFix.
 */
using UnityEngine;

public class ExplodingBarrel : Obstacle
{
	public Transform explosionTransform;
	public GameObject explosionObject;

	private bool didExplode = false;
	
	protected override void Break()
	{
		// didExplode stops repeated breaks from restarting the animation.
		if (didExplode) {
			return;
		}

		didExplode = true;

		GetComponent<Animation>().Play();
	}
	
	public void Explode()
	{
		if (explosionObject != null) {
			Instantiate(explosionObject, explosionTransform != null ? explosionTransform.position : transform.position, Quaternion.identity);
		}
	}
	
	public void StartFire()
	{
		ParticleFix[] particleFixes = GetComponentsInChildren<ParticleFix>();
		foreach (ParticleFix pf in particleFixes) {
			pf.Play();
		}
	}
	
	public void StopFire()
	{
		ParticleFix[] particleFixes = GetComponentsInChildren<ParticleFix>();
		foreach (ParticleFix pf in particleFixes) {
			pf.Stop();
		}
	}
}
