/*
 * A slice that spawns speeder bikes on a timer. Create returns a tree slice from Forest whenever
 * the index falls within six slices after the previous lane. Otherwise it picks a direction, a
 * base speed and a first spawn time. Update spawns a bike at one end each time the timer passes,
 * skipping paused frames.
 */
using UnityEngine;

public class SpeederBikeLane : Slice {
	private const int	minLaneSpacing = 6;
	private static int lastLaneIndex = 0;
	private float nextSpeeder;
	private bool direction;
	private float speed;
	public  float minSpeederPeriod = 1f;
	public  float maxSpeederPeriod = 4f;
	public  float minSpeed = 2f;
	public  float maxSpeed = 4f;

	public static Slice Create(int index, bool[] previousTraversability)
	{
		// Example: with the last lane at 20, index 24 gives a tree slice and index 26 a new lane.
		// Indices at or below the last lane are not limited.
		if (index > lastLaneIndex && index - lastLaneIndex < minLaneSpacing) {
			return Forest.CreateTrees (index, previousTraversability);
		}
		GameObject go = PrefabFactory.Instance.CreateSlice("speederBikeLane");
		SpeederBikeLane speederBikeLane = go.GetComponent<SpeederBikeLane>();
		speederBikeLane.index = index;
		speederBikeLane.transform.position +=Vector3.forward*index;
		speederBikeLane.Color();		
		speederBikeLane.SetFullyTraversable();		
		speederBikeLane.StartSpeeders();
		lastLaneIndex = index;
		return speederBikeLane;
	}
	
	protected void Start()
	{
	}

	private void StartSpeeders()
	{
		direction = Random.Range (0, 2) == 0;
		// Counted from creation time, so the first bike comes within maxSpeederPeriod of the slice
		// being built.
		nextSpeeder = Time.time + UnityEngine.Random.Range (0, maxSpeederPeriod);
		speed = UnityEngine.Random.Range (minSpeed, maxSpeed);
	}

	protected override void Update()
	{
		// The timer is not shifted during a pause, so a spawn that falls due while paused happens
		// on the first frame after it.
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}
		if (Time.time >= nextSpeeder)
		{
			GameObject go = PrefabFactory.Instance.CreateSpeederBike ();
			Herder herder = go.GetComponent<Herder> ();
			// Each bike gets the lane speed times 0.9 to 1.1; it starts at x -5 heading right or
			// at x 15 heading left.
			herder.Init ((direction?-5f*Vector3.right:15f*Vector3.right)+Vector3.forward*index+Vector3.up*SurfaceHeight(), direction?Vector3.right:Vector3.left,speed*UnityEngine.Random.Range(0.9f,1.1f));
			nextSpeeder = Time.time + UnityEngine.Random.Range (minSpeederPeriod, maxSpeederPeriod);
		}
		base.Update ();
	}

}
