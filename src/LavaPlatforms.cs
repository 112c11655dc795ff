/*
 * PipeJunction records which sides of a column a pipe connects to and maps each combination to a
 * special obstacle variant. LavaPlatforms.CreateWalkways advances the shared Lava.walkways by one
 * slice. A walkway that reaches its bend is replaced by one at a new column, with a sideways pipe
 * run joining the two. Non-walkway columns become deadly. Some slices begin spawning robots in
 * Update at random intervals.
 */
using UnityEngine;
using System.Collections.Generic;

public class PipeJunction
{
	public bool left;
	public bool right;
	public bool forward;
	public bool back;

	public PipeJunction()
	{
		left = false;
		right = false;
		forward = false;
		back = false;
	}

	public int ObstacleIndex()
	{
		// Straights, tees, the cross and corners each map to their own variant. Any combination
		// not listed, such as a single side or no sides, falls back to 0, the same as the
		// forward-back straight.
		if (left && right && !forward && !back) { return 1; }
		else if (!left && !right && forward && back) { return 0; }
		else if (left && right && forward && !back) { return 2; }
		else if (left && right && !forward && back) { return 3; }
		else if (left && !right && forward && back) { return 4; }
		else if (!left && right && forward && back) { return 5; }
		else if (left && right && forward && back) { return 6; }
		else if (left && !right && forward && !back) { return 7; }
		else if (left && !right && !forward && back) { return 8; }
		else if (!left && right && forward && !back) { return 9; }
		else if (!left && right && !forward && back) { return 10; }
		return 0;
	}

}

public class LavaPlatforms : Liquid
{
	bool hasRobots = false;

	float nextRobot = 0;

	private const float minRobotPeriod = 1f;  
	private const float maxRobotPeriod = 4f;
	private const float minSpeed = 2f; 
	private const float maxSpeed = 4f; 

	public static Slice CreateWalkways(int index, bool[] previousTraversability, bool noPlatform = false)
	{
		// One junction per column, indexed by walkway column, which assumes at most ten columns.
		PipeJunction[] pipes = new PipeJunction[10];
		for (int i = 0; i < pipes.Length; i++)
		{
			pipes[i] = new PipeJunction();
		}

		if (Lava.walkways == null)
		{
			Lava.walkways = new List<Walkway>();
		}

		GameObject go = PrefabFactory.Instance.CreateSlice("lavaPlatforms");
        LavaPlatforms slice = go.GetComponent<LavaPlatforms>();

		// Seeds walkways the same way Lava.StartWalkways does when none exist.
		if (Lava.walkways.Count == 0)
		{
			int walkwayCount = UnityEngine.Random.Range(2, 3);
			for (int i = 0; i < walkwayCount; i++)
			{
				int random = UnityEngine.Random.Range(1, slice.walkability.Length - 1);
				int bend = UnityEngine.Random.Range(3, 6);
				Lava.walkways.Add(new Walkway(random, bend));
			}
		}

		slice.index = index;
		slice.transform.position += Vector3.forward * index;

		bool[] isWalkway = new bool[slice.walkability.Length];
		for (int i = 0; i < isWalkway.Length; i++)
			isWalkway[i] = false;

		List<Walkway> walkwaysToReplace = new List<Walkway>();
		List<Walkway> newWalkways = new List<Walkway>();
		
		foreach(Walkway walkway in Lava.walkways)
		{
			isWalkway[walkway.index] = true;
			pipes[walkway.index].back = true;

			// A walkway that reaches its bend turns this slice. Its replacement column is drawn
			// from [2, Length-3], with a new bend of 3 to 5.
			bool turn = walkway.Progress();

			if (turn)
			{
				walkwaysToReplace.Add(walkway);
                int random = UnityEngine.Random.Range(2, slice.walkability.Length - 2);
                newWalkways.Add(new Walkway(random, UnityEngine.Random.Range(3, 6)));
                
				pipes[walkway.index].back = true;
				pipes[random].forward = true;
				
				// The run covers every column between the old and new positions. Inner cells
				// connect left and right; each end connects only toward the run. From 3 to 6,
				// column 3 is back+right (variant 10), columns 4 and 5 are left+right (variant 1),
				// and column 6 is forward+left (variant 7).
				int first = walkway.index <= random ? walkway.index : random;
				int last = walkway.index >= random ? walkway.index : random;
				for (int j = first; j <= last; j++)
				{
					isWalkway[j] = true;
					if (j != first)
					{
						pipes[j].left = true;
					}
					if (j != last)
					{
						pipes[j].right = true;
					}
				}
			}
			else
			{
				pipes[walkway.index].forward = true;
			}
		}
		// Replacements are applied after the loop because a list cannot be changed while it is
		// being enumerated.
		foreach (Walkway w in walkwaysToReplace)
		{
			Lava.walkways.Remove(w);
		}
		foreach (Walkway w in newWalkways)
		{
			Lava.walkways.Add(w);
		}

		for (int i = 0; i < slice.walkability.Length; i++)
		{
			if (isWalkway[i])
			{
				slice.createSpecialObstacle(i, pipes[i].ObstacleIndex(), 0);
				slice.SetWalkability(i, true);
				slice.traversability[i] = true;
			}
			else
			{
				// Non-walkway columns stay walkable but are untraversable and marked as death.
				slice.SetWalkability(i, true);
				slice.traversability[i] = false;
				slice.death[i] = true;
			}
		}
		slice.Color();
		slice.AddTrooper();
        slice.ComputeTraversability();

		slice.floaters = new List<Floater>();

		// Robots start 1 time in 3, or always once more than one slice in a row has had none; for
		// example, spacesSinceRobots = 2 forces robots.
		if (UnityEngine.Random.Range(0, 3) == 0 || Lava.spacesSinceRobots > 1)
		{
			slice.StartRobots();
			Lava.spacesSinceRobots = 0;

		}
		else
		{
			Lava.spacesSinceRobots++;
		}
		return slice;
	}

	protected void Start()
	{
	}

	private void StartRobots()
	{
		direction = UnityEngine.Random.Range(0, 2) == 0 ? true : false;
		hasRobots = true;
		nextRobot = Time.time + UnityEngine.Random.Range(0f, 1f);
		speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
	}

	protected override void Update()
	{
		// While paused, this also skips base.Update.
		if(!hasRobots || GameData.gameState == GameState.PAUSED)
		{
			return;
		}

		if(Time.time >= nextRobot)
		{
			GameObject go = PrefabFactory.Instance.CreateLavaRobot();
			Herder herder = go.GetComponent<Herder>();
			// A robot spawns at x -5 moving right or at x 15 moving left, at this slice's z and
			// surface height, with its speed varied by ±10%.
			herder.Init((direction ? -5f * Vector3.right : 15 * Vector3.right) + Vector3.forward * index + Vector3.up * SurfaceHeight(), (direction ? Vector3.right : Vector3.left), speed * UnityEngine.Random.Range(0.9f, 1.1f));
			nextRobot = Time.time + UnityEngine.Random.Range(minRobotPeriod, maxRobotPeriod);
		}
		base.Update();
	}

	private void AddTrooper()
	{
		// Places a Gunner 1 time in 5 on a free column.
		if(UnityEngine.Random.Range(0,5) != 0)
		{
			return;
		}
		int freeIndex = GetFreeIndex(true);
		if(freeIndex == -1)
		{
			Debug.Log("no free index");
			return;
		}
        Debug.Log("gunner");
        Gunner.Create(this, freeIndex);
	}

	protected override Floater MakeNewFloater(float speed, int length, Floater lastFloater)
	{
		// No floaters are used, so this returns null.
		return null;
	}

}
