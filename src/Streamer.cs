/*
 * A gib effect that, on start, attaches itself to the main player if one exists and colours each
 * child trail yellow or red at random.
 */
using UnityEngine;

public class Streamer : Gibs {

	// Use this for initialization
	void Start () {
		MainPlayer mainPlayer = MainPlayer.Instance;
		if (mainPlayer != null)
		{
			transform.parent = mainPlayer.transform;
		}
		
		TrailRenderer [] trails = GetComponentsInChildren<TrailRenderer>();
		
		foreach (TrailRenderer trail in trails)
		{
			trail.material.color = Random.Range(0, 2) == 0 ? Color.yellow : Color.red;
		}
	}
}
