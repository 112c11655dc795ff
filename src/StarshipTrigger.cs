/*
 * A trigger collider that starts the takeoff or landing effect chosen by eventType. didDoEffect
 * lets each effect run once, after which the object detaches and destroys itself 11.7 seconds
 * later. Takeoff plays the ship animation, drops the slices before entranceSlice in two calls, and
 * runs camera fog and stars. Landing raises the slices after entranceSlice, restores its
 * background colour, and then plays the shipExit animation and calls Starship.SetCanExitSpaceship
 * when it ends.
 */
using UnityEngine;
using System.Collections;


public class StarshipTrigger : MonoBehaviour {

	/// <summary>
	/// Set by Starship.CreateExit at exit stage 0.
	/// </summary>
	public static GameObject shipExit;
	
	const float sliceDropDelay = 1.5f;
	const float colorDelay = 1f;
	const float fogDelay1 = 0.2f;
	const float fogDelay2 = 1f;
	const float shipOpenDelay = 3f;
	
	bool didDoEffect = false;
	
	public Slice entranceSlice;
	public GameObject ship;
	public ShipEventType eventType;
	
	public AudioClip landingSound;
	
	void OnTriggerEnter()
	{
		switch (eventType)
		{
			case ShipEventType.Takeoff:
				StartCoroutine(DoTakeoffEffect());
				break;
			case ShipEventType.Landing:
				StartCoroutine(DoLandingEffect());
				break;
		}
	}
	
	IEnumerator DoTakeoffEffect()
	{
		if (!didDoEffect)
		{
			didDoEffect = true;
			// Unparented so destroying the parent slice does not take this object and its running
			// coroutine with it.
			transform.parent = null;
			Destroy(gameObject, 11.7f);
			
			if (ship != null)
			{
				ship.GetComponent<Animation>().Play();
			}
			
			if (entranceSlice != null)
			{
				entranceSlice.DisallowBacktracking();
				MapGenerator.Instance.DropSlicesBefore(entranceSlice, true);
				GameCamera.DoTakeoffEffect(sliceDropDelay);
				yield return new WaitForSeconds(sliceDropDelay);
				MapGenerator.Instance.DropSlicesBefore(entranceSlice, false);
				
				CameraFollow.SetFogEmission(1000f);
				CameraFollow.PlayStars();
				yield return new WaitForSeconds(1f);
				
				GameCamera.SetBackgroundColor(Color.black);
				CameraFollow.SetFogEmission(6000);
				yield return new WaitForSeconds(fogDelay1);
				CameraFollow.SetFogEmission(200);
				yield return new WaitForSeconds(colorDelay);
				CameraFollow.SetFogEmission(0);
			}
		}
	}
	
	IEnumerator DoLandingEffect()
	{
		if (!didDoEffect)
		{
			if (landingSound!=null)
			{
				AudioSource.PlayClipAtPoint(landingSound, transform.position);
			}
		
			didDoEffect = true;
			transform.parent = null;
			Destroy(gameObject, 11.7f);
			
			MapGenerator.Instance.RaiseSlicesAfter(entranceSlice);
			GameCamera.DoLandingEffect(4);
			CameraFollow.SetFogEmission(200);
			yield return new WaitForSeconds(colorDelay);
			
			GameCamera.SetBackgroundColor(entranceSlice.backgroundColor);
			CameraFollow.StopStars();
			CameraFollow.SetFogEmission(6000);
			yield return new WaitForSeconds(fogDelay1);
			CameraFollow.SetFogEmission(1000);
			yield return new WaitForSeconds(fogDelay1);
			CameraFollow.SetFogEmission(0);
			yield return new WaitForSeconds(shipOpenDelay);
			
			
			// Without an animated shipExit, this method never unlocks the exit slice.
			if (shipExit != null && shipExit.GetComponent<Animation>() != null)
			{
				shipExit.GetComponent<Animation>().Play();
				yield return new WaitForSeconds(shipExit.GetComponent<Animation>().clip.length);
				Starship.SetCanExitSpaceship();
			}
		}
	}

}
