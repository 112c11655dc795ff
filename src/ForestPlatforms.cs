/*
 * Builds chasm platform slices whose active columns follow Forest.walkways, which shift sideways
 * over successive slices. CreateWalkways marks the active columns and records in junctions which
 * neighbours each column connects to. It places the obstacles of the previous slice once that
 * slice's links are final, then adds coins, possibly a gunner, and possibly robot spawning. While
 * robots are on, Update periodically launches a Herder across the slice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ForestPlatforms : Liquid {

	/// <summary>
	/// One junction per column, recording its connected directions; ObstacleIndex turns these into
	/// the obstacle placed in that column.
	/// </summary>
	PipeJunction[] junctions;

	/// <summary>
	/// The last platform slice built; the next slice completes its forward links and places its
	/// obstacles.
	/// </summary>
	public static ForestPlatforms prevSlice;

	bool hasRobots = false;
	float nextRobot;
	const float minRobotPeriod = 1.0f;
	const float maxRobotPeriod = 4.0f;
	const float minSpeed = 2;
	const float maxSpeed = 4;

	public static Slice CreateWalkways(int index, bool[] previousTraversability, bool noPlatform = false, bool forceObstacles = false){
		if (Forest.walkways == null) {
			Forest.walkways = new List<Walkway> ();
		}
		GameObject obj = PrefabFactory.Instance.CreateSlice ("forestPlatforms");
		ForestPlatforms slice = obj.GetComponent<ForestPlatforms> ();
		slice.junctions = new PipeJunction[10];
		for (int i = 0; i < slice.junctions.Length; i++) {
			slice.junctions[i] = new PipeJunction();
		}
		if (Forest.walkways.Count == 0) {
			// The int overload excludes the upper bound, so this always seeds 2 walkways.
			int count = UnityEngine.Random.Range (2, 3);
			for (int i = 0; i < count; i++) {
				int walkwayIndex = UnityEngine.Random.Range (1, slice.walkability.Length - 1);
				Forest.walkways.Add (new Walkway (walkwayIndex, UnityEngine.Random.Range (3, 6)));
			}
		}

		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		bool[] activeIndices = new bool[slice.walkability.Length];
		for (int i = 0; i < activeIndices.Length; i++) {
			activeIndices [i] = false;
		}
		List<Walkway> toRemove = new List<Walkway> ();
		List<Walkway> toAdd = new List<Walkway> ();
		// Each walkway activates its column. When Progress returns true, the walkway is replaced
		// by one at column 2 to L-3, and every column between the old and new positions becomes
		// active. Moving from 3 to 6 activates 3 to 6, with 3 linking right, 6 linking left, and 4
		// and 5 linking both ways.
		foreach(Walkway walkway in Forest.walkways) {
			activeIndices [walkway.index] = true;
			slice.junctions [walkway.index].back = true;
			bool shouldMove = walkway.Progress ();
			if (shouldMove) {
				toRemove.Add (walkway);
				int newWalkwayIndex = UnityEngine.Random.Range (2, slice.walkability.Length - 2);
				toAdd.Add (new Walkway (newWalkwayIndex, UnityEngine.Random.Range (3, 6)));
				slice.junctions [walkway.index].back = true;
				slice.junctions [newWalkwayIndex].forward = true;
				int minIndex = walkway.index <= newWalkwayIndex ? walkway.index : newWalkwayIndex;
				int maxIndex = walkway.index >= newWalkwayIndex ? walkway.index : newWalkwayIndex;
				for (int i = minIndex; i <= maxIndex; i++) {
					activeIndices [i] = true;
					if (i != minIndex) {
						slice.junctions [i].left = true;
					}
					if (i != maxIndex) {
						slice.junctions [i].right = true;
					}
				}
			} else {
				slice.junctions[walkway.index].forward = true;
			}
		}
		// Neighbouring active columns link sideways, and a column links back where the previous
		// platform slice was traversable.
		for (int i = 0; i < slice.walkability.Length; i++) {
			if (activeIndices [i]) {
				if (i - 1 >= 0 && activeIndices [i - 1]) {
					slice.junctions [i].left = true;
				}
				if (i + 1 < slice.walkability.Length && activeIndices [i + 1]) {
					slice.junctions [i].right = true;
				}
				if (forceObstacles) {
					slice.junctions [i].forward = true;
				}
				if (prevSlice != null && prevSlice.traversability[i]) {
					slice.junctions [i].back = true;	
				}
			}
		}
		// Replacements are applied after the loop, because changing a List during foreach throws.
		foreach (Walkway w in toRemove) {
			Forest.walkways.Remove (w);
		}
		foreach (Walkway w in toAdd) {
			Forest.walkways.Add (w);
		}
		for (int i = 0; i < slice.walkability.Length; i++) {
			if (activeIndices [i]) {
				if (forceObstacles) {
					slice.createSpecialObstacle (i, slice.junctions [i].ObstacleIndex (), 0, false, true);
				}
				slice.SetWalkability (i, true);
				slice.traversability [i] = true;
			} else {
				slice.SetWalkability (i, true);
				slice.traversability [i] = false;
				slice.death [i] = true;
			}
		}
		slice.Color ();
		slice.AddTrooper ();
		slice.floaters = new List<Floater> ();
		// Robots start one time in three, or always after two platform slices without them; a
		// robot slice marks every column dangerous.
		if (UnityEngine.Random.Range (0, 3) == 0 || Forest.spacesSinceBirds > 1) {
			slice.StartRobots ();
			Forest.spacesSinceBirds = 0;
			for (int i = 0; i < slice.danger.Length; i++) {
				slice.danger [i] = true;
			}
		} else {
			Forest.spacesSinceBirds++;
		}
		// The previous slice's obstacles are placed only now, once its forward links to this slice
		// are known.
		if (prevSlice != null && prevSlice != null && prevSlice.junctions != null) {
			for (int i = 0; i < prevSlice.walkability.Length; i++) {
				if (prevSlice.traversability [i] && slice.traversability [i]) {
					prevSlice.junctions [i].forward = true;
				}
				if (prevSlice.traversability[i]) {
					prevSlice.createSpecialObstacle (i, prevSlice.junctions [i].ObstacleIndex (), 0, false, true);
				}
			}
		}
		prevSlice = slice;

        slice.AddCoins();

		return slice;
	}

	protected void Start(){
		
	}

	void StartRobots(){
		direction = UnityEngine.Random.Range (0, 2) == 0;
		hasRobots = true;
		// The first robot comes within a second, and later ones every 1 to 4 seconds.
		nextRobot = Time.time + UnityEngine.Random.Range (0, minRobotPeriod);
		speed = UnityEngine.Random.Range (minSpeed, maxSpeed);
	}

	protected override void Update(){
		if (!hasRobots || GameData.gameState == GameState.PAUSED) {
			return;
		}
		if (Time.time >= nextRobot) {
			GameObject robotObj = PrefabFactory.Instance.CreateLavaRobot ();
			Herder robot = robotObj.GetComponent<Herder> ();
			// Robots enter from x -5 moving right or from x 15 moving left, at this slice's depth
			// and surface height, with a speed varied by up to 10 percent.
			robot.Init (((direction ? -5 : 15) * Vector3.right) + Vector3.forward * index + Vector3.up * SurfaceHeight (),
				direction ? Vector3.right : Vector3.left, speed * UnityEngine.Random.Range (0.9f, 1.1f));
			nextRobot = Time.time + UnityEngine.Random.Range (minRobotPeriod, maxRobotPeriod);
		}
		// Because of the early return, the base update is also skipped while paused or on slices
		// without robots.
		base.Update ();
	}
		
	void AddTrooper(){
		// Places a Gunner on a free index one time in five.
		if (UnityEngine.Random.Range (0, 5) != 0) {
			return;
		}
		int startingIndex = GetFreeIndex (true);
		if (startingIndex == -1) {
			Debug.Log ("no free index");
			return;
		}
		Debug.Log ("gunner");
		Gunner.Create (this, startingIndex);
	}

	protected override Floater MakeNewFloater(float speed, int length, Floater lastFloater){
		return null;
	}
}
