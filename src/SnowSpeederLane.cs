/*
 * A snow slice that sends one speeder across its lane on a timer. Start spawns the speeder as an
 * owned object and parks it, inactive, off to the left. Update lights a warning sweep one second
 * before nextSpeeder, then activates the speeder at one end and moves it across at a random speed.
 * Once it leaves the x range -6 to 15, Update deactivates it and schedules the next pass. The same
 * speeder is reused for every pass.
 */
using UnityEngine;
using System.Collections;
using System;

public class SnowSpeederLane : Slice
{

	public GameObject speederPrefab;
	private SnowSpeeder speeder;
	private bool speeding;
	public GameObject[] landingLights;
	/// <summary>
	/// The Time.time at which the next pass starts.
	/// </summary>
	private float nextSpeeder;
	/// <summary>
	/// true sends the speeder rightwards from x -5 and false sends it leftwards from x 15; it also
	/// sets the order of the warning-light sweep.
	/// </summary>
	private bool direction;
	private float speed;
	public  float minSpeederPeriod = 5f;
	public  float maxSpeederPeriod = 10f;
	public  float minSpeederSpeed = 10f;
	public  float maxSpeederSpeed = 12f;
	/// <summary>
	/// Makes the warning fire once per pass; it is cleared when the speeder leaves.
	/// </summary>
	private bool hasWarned;

	private Color lightOnColor = new Color(1f,1f,1f,.7f);
	private Color lightOffColor = new Color(.5f,.5f,.5f,.8f);


	public static Slice Create(int index, bool[] previousTraversability)
	{
		GameObject go = PrefabFactory.Instance.CreateSlice("snowSpeeder");
		SnowSpeederLane snowSpeederLane = go.GetComponent<SnowSpeederLane>();
		snowSpeederLane.index = index;
		snowSpeederLane.transform.position += Vector3.forward*index;
		snowSpeederLane.Color();		
		snowSpeederLane.SetFullyTraversable();		
		snowSpeederLane.ComputeTraversability();
		return snowSpeederLane;
	}

	void Start () {
		if (speederPrefab != null) {
			GameObject go = Instantiate (speederPrefab);
		// Registered as owned by this slice.
		AddOwnedObject (go);
			
			speeder = go.GetComponent<SnowSpeeder> ();
			speeder.transform.position = new Vector3 (-5f, SurfaceHeight (), index + 0.5f);
			speeder.Deactivate ();
		}
		foreach (GameObject obj in landingLights)
		{
            obj.GetComponent<Renderer>().enabled=false;
		}
		speeding = false;
		// The first pass can come sooner than minSpeederPeriod, anywhere from 0 to
		// maxSpeederPeriod.
		nextSpeeder = Time.time + UnityEngine.Random.Range (0, maxSpeederPeriod);
		direction = UnityEngine.Random.Range (0, 2) == 0;
	}

	protected override void Update()
	{
		// Outside the PLAYING state, the timer moves forward by each frame's time. During a pause
		// Time.time keeps running, so this delays the next pass by the time spent paused.
		if (GameData.gameState != GameState.PLAYING) {
			nextSpeeder += Time.deltaTime;
			if (GameData.gameState == GameState.PAUSED) {
				return;
			}
		}
		if (speeding) {
			speeder.transform.position += Vector3.right*speed*(direction?1:-1)*Time.deltaTime;
			// A rightward pass covers 20 units and a leftward one 21, so at 10 to 12 units/s a
			// pass lasts about 1.7 to 2.1 seconds.
			if (speeder.transform.position.x < -6f || speeder.transform.position.x > 15f) {
				speeding = false;
				// Later gaps use the full min to max range, 5 to 10 seconds by default.
				nextSpeeder = Time.time + UnityEngine.Random.Range (minSpeederPeriod, maxSpeederPeriod);
				direction = UnityEngine.Random.Range (0, 2) == 0;
				speeder.Deactivate ();
				hasWarned = false;
			}
		} else if (Time.time >= nextSpeeder - 1f && hasWarned == false)
		{
			StartCoroutine(WarnLights(0f));
			hasWarned = true;
		}
        else if (Time.time >= nextSpeeder)
		{
			speeder.Activate ();
			// The landing or takeoff animation is chosen by coin flip, independent of direction.
			if (UnityEngine.Random.Range(0, 2) == 0) {
				speeder.PlayLandingAnimation();
			}
			else
			{
				speeder.PlayTakeoffAnimation();
			}
			speed	= UnityEngine.Random.Range (minSpeederSpeed, maxSpeederSpeed);
			speeder.SetSpeed(speed);
			// The speeder is placed at the lane's depth centre, index+0.5, in the same frame it is
			// activated.
			speeder.transform.position = new Vector3 (direction?-5:15, SurfaceHeight(), index+0.5f);
			speeder.transform.forward = direction?Vector3.right:Vector3.left;
			speeding = true;
		}
		base.Update ();
	}

	IEnumerator WarnLights(float after)
	{
		yield return new WaitForSeconds(after);
		// Ten sweeps run, each lighting one lamp at a time for 0.05 s and switching the previous
		// one off. With four lamps, a sweep takes 0.2 s and all ten take 2 s, so the lights keep
		// running into the pass.
		for (int i = 0; i < 10; i++)
		{
			if (direction)
			{
				// Rightward passes sweep from the last lamp down to the first; the final lit lamp
				// is switched off after each sweep.
				for (int j = landingLights.Length-1; j >= 0; j--)
				{
					landingLights[j].GetComponent<Renderer>().enabled=true;	
					if (j+1 <= landingLights.Length -1)
					{
                        landingLights[j + 1].GetComponent<Renderer>().enabled = false;
					}
				yield return new WaitForSeconds(0.05f);
				}
                landingLights[0].GetComponent<Renderer>().enabled = false;
			}
			else
			{
				for (int j = 0; j < landingLights.Length; j++)
				{
                    landingLights[j].GetComponent<Renderer>().enabled = true;
					if (j-1 >= 0)
					{
                        landingLights[j - 1].GetComponent<Renderer>().enabled = false;
					}
					yield return new WaitForSeconds(0.05f);
				}
                landingLights[landingLights.Length - 1].GetComponent<Renderer>().enabled = false;
			}
		}
	}
}
