/*
 * Builds the ship-interior map slices (hallways, cargo, blank, entrance, exit, landing and shocker
 * rows) as static factories on one prefab type. Static fields carry layout between successive
 * calls, so call order matters: hallway columns continue across hallway slices, big crates block
 * the same cells on the next cargo slice, and shocker rows link back to the previous row.
 * entranceProgress and exitProgress pick the stage of each multi-slice sequence and rise by one
 * per call. The stage-5 exit slice holds the player through PlayerCanProgress until
 * StarshipTrigger calls SetCanExitSpaceship.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Starship : Slice {
	/// <summary>
	/// Persists between CreateHallways calls so corridors run straight through consecutive slices;
	/// CreateExit empties it, so the next hallway slice rolls a fresh set.
	/// </summary>
	static List<Hallway> hallways = null;
	static int hallwayLength = 0;
	/// <summary>
	/// Bounds for the random cargo count passed to createSpecialObstacle; the int Random.Range
	/// excludes its upper bound, so the count is 0 to 3.
	/// </summary>
	const int minCargoObstacles = 0;
	const int maxCargoObstacles = 4;
	/// <summary>
	/// Two-cell spans of big crates placed by the last CreateCargo; the next cargo slice blocks the
	/// same cells and then drops them, and CreateHallways clears the list.
	/// </summary>
	static List<IndexSpan> crates = null;
	/// <summary>
	/// Stage counters for the entrance and exit sequences; CreateEntrance and CreateLanding both
	/// advance entranceProgress, CreateExit advances exitProgress, and nothing in this class resets
	/// them.
	/// </summary>
	public static int entranceProgress = 0;
	public static int exitProgress = 0;
	/// <summary>
	/// Shockers of the most recent shocker row in column order, used to link each new row back to
	/// the one before.
	/// </summary>
	static List<ShipShocker> shipShockers;
	/// <summary>
	/// Slice index where the shocker sequence began; rows appear only on slices an even distance
	/// from it.
	/// </summary>
	static int shockerStartIndex;
	/// <summary>
	/// Read by PlayerCanProgress on the exit slice, and set back to false when entrance stage 0 is
	/// built.
	/// </summary>
	static bool canExitSpaceship = false; //becomes true after exiting sequence
	/// <summary>
	/// Set only on the stage-5 exit slice, making PlayerCanProgress wait for canExitSpaceship.
	/// </summary>
	bool isExit = false;
	
	/// <summary>
	/// A corridor column that stays clear for `bend` slices before it is replaced by one at another
	/// column.
	/// </summary>
	class Hallway
	{
		public int index;
		public int bend;
		public int progress;
		public Hallway(int ind, int bend) {
			index = ind;
			this.bend = bend;
			progress = 0;
		}
		
		/// <summary>
		/// Counts one more slice and returns true exactly when the count reaches bend; for bend 3
		/// the calls return false, false, true, after which CreateHallways removes the hall.
		/// </summary>
		public bool Progress()
		{
			progress++;
			
			if (progress == bend)
			{
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Builds a slice where every hallway column stays open and every other interior cell gets
	/// cargo obstacles.
	/// </summary>
	public static Slice CreateHallways(int index, bool[] previousTraversability)
	{
		// Crates from an earlier cargo slice must not block cells in a cargo slice that follows
		// these hallways.
		if (crates != null)
		{
			crates.Clear();
		}
	
		if (hallways==null)
		{
			hallways = new List<Hallway>();
		}
		
		GameObject go = PrefabFactory.Instance.CreateSlice("starship");
		Starship starship = go.GetComponent<Starship>();
		
		// An empty list means a new run of hallways: 1 to 3 of them, each at a column from 1 to
		// Length-2 so the edge cells are never used, bending after 2 to 8 slices.
		if (hallways.Count==0)
		{
			int hallNumber = UnityEngine.Random.Range(1, 4);
			
			for (int i = 0;i<hallNumber;i++)
			{
				int hallIndex = UnityEngine.Random.Range(1, starship.walkability.Length-1);
				hallways.Add(new Hallway(hallIndex, UnityEngine.Random.Range(2, 9)));
			}
		}
		
		starship.index = index;
		// Each slice sits one unit further along z per index.
		starship.transform.position += Vector3.forward*index;
		
		// True marks a cell that will be filled with cargo; hallway cells are cleared below.
		bool [] hallwayDesignation = new bool[starship.walkability.Length];
		for (int i =0;i<hallwayDesignation.Length;i++)
		{
			hallwayDesignation[i] = true;
		}
		
		// Interior floor tiles use variant 0 or 1 by index parity, so neighbouring slices
		// alternate.
		for (int i = 1;i < starship.walkability.Length-1;i++)
		{
			starship.createSpecialObstacle(i, index%2 == 0 ? 0 : 1, 0, false, true);
		}
		
		// Changes are gathered in side lists because altering hallways inside the foreach would
		// throw InvalidOperationException.
		List<Hallway> removesHallways = new List<Hallway>();
		List<Hallway> addHallways = new List<Hallway>();
		foreach (Hallway hall in hallways)
		{
			hallwayDesignation[hall.index] = false;
			// A hall that reaches its bend is replaced by a new one at column 2 to Length-3, and
			// this slice opens every cell between the two columns as a cross corridor.
			bool shouldBend = hall.Progress();
			if (shouldBend)
			{
				removesHallways.Add(hall);
				
				int newIndex = UnityEngine.Random.Range(2, starship.walkability.Length-2);
				addHallways.Add(new Hallway(newIndex, UnityEngine.Random.Range(2, 9)));
				
				//mark entire bending hall
				int start = hall.index<=newIndex?hall.index:newIndex;
				// start and end are the lower and higher column; old 6 and new 3 give start 3, end
				// 6, so cells 3 to 6 are opened.
				int end = hall.index<newIndex?newIndex:hall.index;
				
				for (int i = start; i <= end; i++)
				{
					hallwayDesignation[i] = false;
				}
			}
		}
		
		foreach (Hallway hall in removesHallways)
		{
			hallways.Remove(hall);
		}
	
		// New halls are added after the loop, so their progress starts counting on the next slice.
		foreach (Hallway hall in addHallways)
		{
			hallways.Add(hall);
		}
		
		
		// Cells still marked get cargo obstacles; hallway cells are made traversable instead.
		for (int i = 1;i < starship.walkability.Length-1;i++)
		{
			if (hallwayDesignation[i])
			{
				starship.createSpecialObstacle(i, 3, UnityEngine.Random.Range(minCargoObstacles, maxCargoObstacles), false, false);
			}
			else
			{
				starship.traversability[i] = true;
			}
		}
		
		starship.createSpecialObstacle(0, 2, 0, false, true);
		starship.makeFencing(FencingType.Interior,false, null, true, true);
		
		starship.SetWalkability(0, false);
		starship.SetWalkability(starship.walkability.Length - 1, false);
		starship.AddTrooper();
		starship.Color();
		starship.makeExterior(false, true, true, false);
		starship.ComputeTraversability();

		return starship;
	}
	
	/// <summary>
	/// Builds a cargo slice that starts from the previous slice's traversability and may place a
	/// two-cell crate, which also blocks the next cargo slice.
	/// </summary>
	public static Slice CreateCargo(int index, bool[] previousTraversability, bool useBigCrates= true)
	{
		if (crates == null)
		{
			crates = new List<IndexSpan>();
		}
	
		GameObject go = PrefabFactory.Instance.CreateSlice("starship");
		Starship starship = go.GetComponent<Starship>();
		starship.index = index;
		starship.transform.position += Vector3.forward*index;
		for (int i = 1;i < starship.walkability.Length-1;i++)
		{
			starship.createSpecialObstacle(i, index%2 == 0 ? 0 : 1, 0, false, true);
		}
		
		starship.createSpecialObstacle(0, 2, 0, false, true);
		starship.makeFencing(FencingType.Interior,false, null, true, true);
		
		
		starship.walkability[0] = false;
		starship.walkability[starship.walkability.Length-1] = false;
		
		// Copies the previous slice's traversability before the changes below.
		starship.SetTraversability(previousTraversability);
		
		// If column 1 was blocked before, there is a 1-in-4 chance of an obstacle there; in every
		// other case column 1 is forced traversable.
		if (!starship.traversability[1] && UnityEngine.Random.Range(0, 4) == 0)
		{
			starship.createObstacle(1, UnityEngine.Random.Range(0, 3), 0, 1);
		}
		else
		{
			starship.traversability[1] = true;
		}
		
		// Every span recorded by the last cargo slice blocks its two cells here too, and all spans
		// are then dropped, so each span reaches only one following cargo slice.
		List<IndexSpan> removeList = new List<IndexSpan>();
		foreach (IndexSpan indexSpan in crates)
		{
			starship.walkability[indexSpan.startIndex] = false;
			starship.traversability[indexSpan.startIndex] = false;
		
			starship.walkability[indexSpan.startIndex + 1] = false;
			starship.traversability[indexSpan.startIndex + 1] = false;
			removeList.Add(indexSpan);
		}
		
		foreach (IndexSpan indexSpan in removeList)
		{
			crates.Remove(indexSpan);
		}
		
		if (useBigCrates)
		{
			// A span is used only if startIndex is not -1 and width is 2, with a 50% chance.
			IndexSpan indexSpan = starship.GetFreeIndexSpan(2);
			if (UnityEngine.Random.Range(0, 2) ==0 && indexSpan.startIndex != -1 && indexSpan.width == 2)
			{
				// The crate takes two cells, so both are blocked and the span is kept for the next
				// cargo slice.
				starship.createSpecialObstacle(indexSpan.startIndex, 4, 0, false, false);
				starship.walkability[indexSpan.startIndex] = false;
				starship.traversability[indexSpan.startIndex] = false;
				starship.walkability[indexSpan.startIndex + 1] = false;
				starship.traversability[indexSpan.startIndex + 1] = false;
				crates.Add(indexSpan);
			}
		}
		
		// Random.Range(0, 5) gives an int from 0 to 4.
		starship.makeInterior(UnityEngine.Random.Range(0, 5), true, true);
		
		starship.SetWalkability(0, false);
		starship.SetWalkability(starship.walkability.Length - 1, false);
		starship.AddTrooper();
		starship.Color();
		starship.makeExterior(false, true, true, false);
		starship.ComputeTraversability();

		return starship;
	}
	
	/// <summary>
	/// Builds an interior slice with floor, fencing and a possible trooper and no cargo, marked
	/// fully traversable.
	/// </summary>
	public static Slice CreateBlank(int index, bool[] previousTraversability)
	{
		GameObject go = PrefabFactory.Instance.CreateSlice("starship");
		Starship starship = go.GetComponent<Starship>();
		starship.index = index;
		starship.transform.position += Vector3.forward*index;
		
		for (int i = 1;i < starship.walkability.Length-1;i++)
		{
			starship.createSpecialObstacle(i, index%2 == 0 ? 0 : 1, 0, false, true);
		}
		
		starship.createSpecialObstacle(0, 2, 0, false, true);
		starship.makeFencing(FencingType.Interior,false, null, true, true);
		
		starship.SetWalkability(0, false);
		starship.SetWalkability(starship.walkability.Length - 1, false);
		starship.AddTrooper();
		starship.Color();
		
		starship.SetFullyTraversable();
		starship.makeExterior(false, true, true, false);
		starship.ComputeTraversability();
		
		return starship;
	}
	
	/// <summary>
	/// Builds one stage of the entrance sequence chosen by entranceProgress, opening a centred band
	/// of cells that widens with later stages.
	/// </summary>
	public static Slice CreateEntrance(int index, bool[] previousTraversability)
	{
		GameObject goo = PrefabFactory.Instance.CreateSlice("starshipEntrance");
		Starship starship = goo.GetComponent<Starship>();
		starship.index = index;
		starship.transform.position += Vector3.forward*index;
		
		int startIndex = 0;
		int endIndex = starship.walkability.Length-1;
		
		// With Length 10, stages 0 to 2 open cells 4 to 5, stage 3 opens 3 to 6, stage 4 opens 2
		// to 7, and stage 5 and later open 1 to 8.
		switch (entranceProgress)
		{
		// Stage 0 places an obstacle shifted forward one unit, clears canExitSpaceship and sets
		// deferDeletionBy to 15.
		case 0:
			GameObject trigger = starship.createSpecialObstacle(0, 0, 0, false, true);
			trigger.transform.position += Vector3.forward;
			
			startIndex = starship.walkability.Length/2-1;
			endIndex = starship.walkability.Length/2;
			canExitSpaceship = false;
			starship.deferDeletionBy = 15;
			break;
		case 1:
			starship.DisallowBacktracking();
			startIndex = starship.walkability.Length/2-1;
			endIndex = starship.walkability.Length/2;
			GameObject utility = starship.createSpecialObstacle(0, 3, 0, false, true);
			break;
		// Stages 2 to 5 push their obstacle back by one unit less than the stage number.
		case 2:
			startIndex = starship.walkability.Length/2-1;
			endIndex = starship.walkability.Length/2;
			GameObject utility2 = starship.createSpecialObstacle(0, 4, 0, false, true);
			utility2.transform.position += Vector3.back;
			break;
		case 3:
			startIndex = starship.walkability.Length/2-2;
			endIndex = starship.walkability.Length/2+1;
			GameObject utility3 = starship.createSpecialObstacle(0, 5, 0, false, true);
			utility3.transform.position += Vector3.back*2;
			break;
		case 4:
			startIndex = starship.walkability.Length/2-3;
			endIndex = starship.walkability.Length/2+2;
			GameObject utility4 = starship.createSpecialObstacle(0, 6, 0, false, true);
			utility4.transform.position += Vector3.back*3;
			break;
		case 5:
			startIndex = starship.walkability.Length/2-4;
			endIndex = starship.walkability.Length/2+3;
			GameObject utility5 = starship.createSpecialObstacle(0, 7, 0, false, true);
			utility5.transform.position += Vector3.back*4;
			break;
		default:
			startIndex = starship.walkability.Length/2-4;
			endIndex = starship.walkability.Length/2+3;
			break;
		}
		
		// Cells outside the band are blocked; cells inside are opened and, from stage 1 on, get
		// floor tile variant 1 or 2 by index parity.
		for (int i = 0;i < starship.walkability.Length;i++)
		{
			
			if (i < startIndex || i > endIndex)
			{
				starship.walkability[i] = false;
				starship.traversability[i] = false;
			}
			else
			{
				starship.walkability[i] = true;
				starship.traversability[i] = true;
				if (entranceProgress > 0)
				{				
					starship.createSpecialObstacle(i, index%2 == 0 ? 1 : 2, 0, false, true);
				}
			}
		}
		
		starship.Color();
		starship.SetWalkability(0, false);
		starship.SetWalkability(starship.walkability.Length - 1, false);
		starship.makeExterior(false, true, true, false);
		starship.ComputeTraversability();

		// Advanced after building, so the next call builds the next stage.
		entranceProgress++;
		
		return starship;
	}

	/// <summary>
	/// Builds one stage of the exit sequence chosen by exitProgress; clearing hallways makes the
	/// next hallway slice start a fresh set.
	/// </summary>
	public static Slice CreateExit(int index, bool[] previousTraversability)
	{
		if (hallways != null)
		{
			hallways.Clear();
		}
	
		
		GameObject goo = PrefabFactory.Instance.CreateSlice("starshipExit");
		Starship starship = goo.GetComponent<Starship>();
		starship.index = index;
		starship.transform.position += Vector3.forward*index;
		
		int startIndex = 0;
		int endIndex = starship.walkability.Length-1;
		
		// With Length 10 the band is 1 to 8 at stage 0, 2 to 7 at stages 1, 2, 5 and 6, and 3 to 6
		// at stages 3 and 4; later stages keep the whole row from 0 to 9.
		switch (exitProgress)
		{
		case 0:
			// Stage 0 stores its obstacle in StarshipTrigger.shipExit; the landing effect plays
			// its animation and then unlocks the exit.
			GameObject trigger = starship.createSpecialObstacle(0, 0, 0, false, true);
			StarshipTrigger.shipExit = trigger;
			
			startIndex = starship.walkability.Length/2-4;
			endIndex = starship.walkability.Length/2+3;
			
			GameObject utility = starship.createSpecialObstacle(0, 3, 0, false, true);
			starship.deferDeletionBy = 15;
			break;
		case 1:
			startIndex = starship.walkability.Length/2-3;
			endIndex = starship.walkability.Length/2+2;
			GameObject utility2 = starship.createSpecialObstacle(0, 4, 0, false, true);
			utility2.transform.position += Vector3.back;
			break;
		case 2:
			startIndex = starship.walkability.Length/2-3;
			endIndex = starship.walkability.Length/2+2;
			GameObject utility3 = starship.createSpecialObstacle(0, 5, 0, false, true);
			utility3.transform.position += Vector3.back*2;
			break;
		case 3:
			startIndex = starship.walkability.Length/2-2;
			endIndex = starship.walkability.Length/2+1;
			GameObject utility4 = starship.createSpecialObstacle(0, 6, 0, false, true);
			utility4.transform.position += Vector3.back*3;
			break;
		case 4:
			startIndex = starship.walkability.Length/2-2;
			endIndex = starship.walkability.Length/2+1;
			GameObject utility5 = starship.createSpecialObstacle(0, 7, 0, false, true);
			utility5.transform.position += Vector3.back*4;
			break;
		case 5:
			startIndex = starship.walkability.Length/2-3;
			endIndex = starship.walkability.Length/2+2;
			GameObject utility6 = starship.createSpecialObstacle(0, 8, 0, false, true);
			utility6.transform.position += Vector3.back*5;
			// Only this stage holds the player through PlayerCanProgress.
			starship.isExit = true;
			break;
		case 6:
			startIndex = starship.walkability.Length/2-3;
			endIndex = starship.walkability.Length/2+2;
			GameObject utility7 = starship.createSpecialObstacle(0, 9, 0, false, true);
			utility7.transform.position += Vector3.back*6;
			break;
		default:
			break;
		}
		
		for (int i = 0;i < starship.walkability.Length;i++)
		{
			
			if (i < startIndex || i > endIndex)
			{
				starship.walkability[i] = false;
				starship.traversability[i] = false;
			}
			else
			{
				// Stage 6 leaves only the two centre cells open (4 and 5 of band 2 to 7 with
				// Length 10); stages 3 and 4 block the centre cells, leaving 3 and 6 open.
				if ((exitProgress == 6 && (i <= starship.walkability.Length/2-2 || i >= starship.walkability.Length/2+1)) || 
				    ((exitProgress == 3 || exitProgress == 4) && (i == starship.walkability.Length/2-1 || i == starship.walkability.Length/2)))
				{
					starship.walkability[i] = false;
					starship.traversability[i] = false;
				}
				else
				{
					starship.walkability[i] = true;
					starship.traversability[i] = true;
				}
				
				// Every band cell gets a floor tile, blocked or not.
				starship.createSpecialObstacle(i, index%2 == 0 ? 1 : 2, 0, false, true);
			}
		}
		starship.Color();
		starship.SetWalkability(0, false);
		starship.SetWalkability(starship.walkability.Length - 1, false);
		starship.makeExterior(false, true, true, false);
		starship.ComputeTraversability();
		
		exitProgress++;
		return starship;
	}
	
	/// <summary>
	/// Builds a slice from the entrance prefab with only the two centre cells open, adding tiles
	/// and a type-3 obstacle to them once entranceProgress is above 0.
	/// </summary>
	public static Slice CreateLanding(int index, bool[] previousTraversability)
	{
		GameObject goo = PrefabFactory.Instance.CreateSlice("starshipEntrance");
		Starship starship = goo.GetComponent<Starship>();
		starship.index = index;
		starship.transform.position += Vector3.forward*index;
		
		int startIndex = starship.walkability.Length/2-1;
		int endIndex = starship.walkability.Length/2;
		
		for (int i = 0;i < starship.walkability.Length;i++)
		{
			
			if (i < startIndex || i > endIndex)
			{
				starship.walkability[i] = false;
				starship.traversability[i] = false;
			}
			else
			{
				starship.walkability[i] = true;
				starship.traversability[i] = true;
				if (entranceProgress > 0)
				{
					starship.createSpecialObstacle(i, index%2 == 0 ? 1 : 2, 0, false, true);
					starship.createSpecialObstacle(i, 3, 0, false, true);
				}
			}
		}
		starship.Color();
		
		starship.SetWalkability(0, false);
		starship.SetWalkability(starship.walkability.Length - 1, false);
		starship.makeExterior(false, true, true, false);
		starship.ComputeTraversability();
		
		
		// Shares the counter with CreateEntrance, so a landing slice also moves the entrance
		// sequence on by one stage.
		entranceProgress++;
		
		return starship;
	}
	
	/// <summary>
	/// Builds an interior slice that, on every second slice from the start slice, holds a row of
	/// shockers linked sideways and to the previous row; the first call must pass start true so
	/// shipShockers exists.
	/// </summary>
	public static Slice CreateShockers(int index, bool[] previousTraversability, bool start = false)
	{	
		// start records the origin index and empties the shared row list.
		if (start)
		{
			shockerStartIndex = index;
			if (shipShockers == null)
			{
				shipShockers = new List<ShipShocker>();
			}
			else
			{
				shipShockers.Clear();
			}
		}
	
		GameObject go = PrefabFactory.Instance.CreateSlice("starship");
		Starship starship = go.GetComponent<Starship>();
		starship.index = index;
		starship.transform.position += Vector3.forward*index;
		
		ShipShocker lastShocker = null;
		int shockerIndex = 0;
		
		for (int i = 1;i < starship.walkability.Length-1;i++)
		{
			starship.createSpecialObstacle(i, index%2 == 0 ? 0 : 1, 0, false, true);
			
			// Rows appear only at an even distance from the start; with start 20, slices 20, 22
			// and 24 get shockers and 21 and 23 do not. Within a row, each odd interior column
			// gets one.
			if (i%2 == 1 && (index - shockerStartIndex)%2 == 0)
			{	
				GameObject shocker = starship.createSpecialObstacle(i, 5, 0, false, true);
				ShipShocker shockerScript = shocker.GetComponent<ShipShocker>();
				
				if (i == 1)
				{
					// The first shocker is nudged a quarter unit right; the last-cell shocker
					// below is nudged a quarter unit left.
					shockerScript.transform.position += 0.25f*Vector3.right;
				}
				if (lastShocker != null)
				{
					// Each shocker is linked to the one on its left.
					shockerScript.SetLeftSlave(lastShocker);
				}
				lastShocker = shockerScript;
				
				// The start row fills the list; later rows replace entries at the same position,
				// and every shocker but the one in column 1 is linked to its predecessor there.
				if (start)
				{
					shipShockers.Add(shockerScript);
				}
				else
				{
					if (i!=1)
					{
						shockerScript.SetBackSlave(shipShockers[shockerIndex]);
					}
					shipShockers[shockerIndex] = shockerScript;
					shockerIndex ++;
				}
			}
		}
		
		// A shocker at the last cell closes the row; it gets a left link and takes its list slot,
		// but no back link.
		if ((index - shockerStartIndex)%2 == 0)
		{
			GameObject shocker = starship.createSpecialObstacle(starship.walkability.Length-1, 5, 0, false, true);
			ShipShocker shockerScript = shocker.GetComponent<ShipShocker>();
			shockerScript.transform.position -= 0.25f*Vector3.right;
			if (lastShocker != null)
			{
				shockerScript.SetLeftSlave(lastShocker);
			}
			
			if (start)
			{
				shipShockers.Add(shockerScript);
			}
			else
			{
				shipShockers[shockerIndex] = shockerScript;
				shockerIndex ++;
			}
		}
		
		starship.createSpecialObstacle(0, 2, 0, false, true);
		starship.makeFencing(FencingType.Interior,false, null, true, true);
		
		starship.SetWalkability(0, false);
		starship.SetWalkability(starship.walkability.Length - 1, false);
		starship.AddTrooper();
		starship.Color();
		starship.SetFullyTraversable();
		starship.makeExterior(false, true, true, false);
		starship.ComputeTraversability();

		return starship;
	}
	
	/// <summary>
	/// Only the stage-5 exit slice can block progress, and only until canExitSpaceship is set.
	/// </summary>
	public override bool PlayerCanProgress()
	{
		if (isExit)
		{
			return canExitSpaceship;
		}
		
		return true;
	}
	
	/// <summary>
	/// Called by StarshipTrigger once the exit animation has finished.
	/// </summary>
	public static void SetCanExitSpaceship()
	{
		canExitSpaceship = true;
	}
	
	/// <summary>
	/// Spawns a trooper on a 1-in-5 roll, or on every call once 5 or more slices have passed since
	/// the last one; with lastTrooperIndex 10, slices 11 to 14 need the roll and slice 15 always
	/// tries.
	/// </summary>
	void AddTrooper()
	{
		if (UnityEngine.Random.Range(0, 5)!=0 && index-lastTrooperIndex < 5)
		{
			return;
		}
	
		// Returns -1 when no cell qualifies; lastTrooperIndex then stays unchanged, so the next
		// slice tries again.
		int trooperIndex = GetTraversableIndex(true);
		
		if(trooperIndex == -1)
		{
			Debug.Log("no free index");
			return;
		}
		
		Debug.Log("gunner");
		
		// Even chance of a gunner or a red melee trooper.
		if (UnityEngine.Random.Range(0, 2)==0)
		{
			Gunner.Create(this, trooperIndex);
		}
		else
		{
			Melee.CreateRed(this, trooperIndex);
		}
		
		lastTrooperIndex = this.index;
	}
	
	/// <summary>
	/// Shared by every slice, so the spacing counts across all the builders that call AddTrooper.
	/// </summary>
	public static int lastTrooperIndex = 0;
}
