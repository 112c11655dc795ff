/*
 * Builds forest map slices through static factories. Each factory spawns a prefab, offsets it by
 * its index along z, colors it and sets traversability and scenery. Static fields carry state from
 * one slice to the next: the first-slice index, the last trooper and dino spawn indices, the
 * walkways shared with ForestPlatforms, and a count of platform slices without robots.
 * CreateChasmStart seeds walkways and CreateChasmEnd clears them, which brackets the platform
 * slices between them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Forest : Slice {

	/// <summary>
	/// Static counters persist across slices: startIndex resets through CreateFirst, the spacing
	/// counters when a run starts (MapGenerator.StartZone).
	/// </summary>
	static int startIndex = 0;
	public static int lastTrooperIndex = 0;
	public static int lastDinoIndex = 0;

	public static List<Walkway> walkways;
	public static int spacesSinceBirds = 0;

	/// <summary>
	/// Places 2 or 3 interior obstacles and recomputes traversability before adding enemies, so the
	/// spawn cell is chosen from the final layout.
	/// </summary>
	public static Slice CreateTrees(int index, bool[] previousTraversability){
		GameObject obj = PrefabFactory.Instance.CreateSlice ("forest");
		Forest forest = obj.GetComponent<Forest> ();
		forest.index = index;
		forest.transform.position += Vector3.forward * index;
		forest.Color ();
		forest.SetTraversability (previousTraversability);
		forest.makeInterior (Random.Range (2, 4), false, true);
		forest.makeExterior (false, true, true, false);
		forest.ComputeTraversability ();
		forest.AddDino ();
		Rex.TryCreate (forest);
		return forest;
	}

	public static Slice CreateBlank(int index, bool[] previousTraversability){
		GameObject obj = PrefabFactory.Instance.CreateSlice ("forest");
		Forest forest = obj.GetComponent<Forest> ();
		forest.index = index;
		forest.transform.position += Vector3.forward * index;
		forest.Color ();
		forest.SetFullyTraversable ();
		forest.makeExterior (false, true, true, false);
		forest.SetFullyTraversable ();
		forest.AddTrooper ();
		return forest;
	}

	public static Slice CreateFirst(int index, bool[] previousTraversability){
		// Resets sectionHasWalker and, further down, startIndex, so the distance checks in
		// AddWalker, AddTrooper and AddDino count from this slice.
		sectionHasWalker = false;
		GameObject obj = PrefabFactory.Instance.CreateSlice ("forestFirst");
		Forest forest = obj.GetComponent<Forest> ();
		forest.index = index;
		forest.transform.position += Vector3.forward * index;
		forest.Color ();
		forest.SetFullyTraversable ();
		forest.makeExterior (false, true, true, true);
		for (int i = 1; i < 11; i++) {
			forest.makeFakeExterior (false, true, true, -i);
		}
		forest.createSpecialObstacle (0, 0, 0, false, true);
		forest.ComputeTraversability ();
		startIndex = index;
		return forest;
	}

	public static Slice CreateLast(int index, bool[] previousTraversability){
		GameObject obj = PrefabFactory.Instance.CreateSlice ("forestLast");
		Forest forest = obj.GetComponent<Forest> ();
		forest.index = index;
		forest.transform.position += Vector3.forward * index;
		forest.Color ();
		forest.SetFullyTraversable ();
		forest.makeExterior (false, true, true, false);
		for (int i = 1; i < 10; i++) {
			// For offsets 1 to 9 the interior size is drawn from i to 10, so the later rows tend
			// to get larger values.
			forest.makeFakeInterior (Random.Range (i, 11), false, false, i);
			forest.makeFakeExterior (false, true, true, i);
		}
		forest.ComputeTraversability ();
		forest.createSpecialObstacle (0, 0, 0, false, true);
		return forest;
	}

	public static bool sectionHasWalker = false;

	void AddWalker(bool force = false){
		// Skips if the section already has a walker. Otherwise, unless forced, it needs a 1-in-10
		// roll and at least 8 slices since the first slice.
		if (sectionHasWalker || (!force && (Random.Range (0, 10) != 0 || index - startIndex < 8))) {
			return;
		}
		Walker.Create (this, Random.Range (0, 10));
		sectionHasWalker = true;
	}

	void AddTrooper(){
		// The spacing between troopers shrinks with depth: 7 slices, then 5 past index 250, then 3
		// past index 600.
		int minDist = 7;
		if (index > 250) {
			minDist = 5;
		}
		if (index > 600) {
			minDist = 3;
		}
		// Never spawns within 5 slices of the first slice. Closer than minDist to the last trooper
		// it still spawns one time in three; at index 100 with the last trooper at 97, only a roll
		// of 0 gets through.
		if ((Random.Range (0, 3) != 0 && index - lastTrooperIndex < minDist) || index - startIndex < 5) {
			return;
		}
		int startingIndex = GetTraversableIndex (true);
		if (startingIndex == -1) {
			return;
		}
		if (Random.Range (0, 2) == 0) {
			Gunner.CreateLight (this, startingIndex);
		} else {
			Melee.CreateHeavy (this, startingIndex);
		}
		lastTrooperIndex = index;
	}

	void AddDino(){
		int d = 7;
		if (index > 250) {
			d = 5;
		}
		if (index > 600) {
			d = 3;
		}
		// Uses the same spacing rule as AddTrooper, tracked by lastDinoIndex.
		if ((Random.Range (0, 3) != 0 && index - lastDinoIndex < d) || index - startIndex < 5) {
			return;
		}
		int startingIndex = GetTraversableIndex (true);
		if (startingIndex == -1) {
			return;
		}
		if (Random.Range (0, 2) == 0) {
			Raptor.Create (this, startingIndex);
		} else {
			// The other half of the time the enemy depends on the chosen character: a Gunner for
			// the raptor or dilophosaurus, otherwise a Dilophosaurus.
			switch ((CharacterType)GameData.curCharacter) {
			case CharacterType.DILOPHASAURUS:
			case CharacterType.RAPTOR:
				Gunner.Create (this, startingIndex);
				break;
			default:
				Dilophosaurus.Create (this, startingIndex);
				break;
			}
		}
		lastDinoIndex = index;
	}

	public static Slice CreateChasmStart(int index, bool[] previousTraversability, bool noPipes = false){
		if (walkways == null) {
			walkways = new List<Walkway> ();
		}
		// Clearing this means the first platform slice of the chasm links back to nothing.
		ForestPlatforms.prevSlice = null;
		GameObject obj = PrefabFactory.Instance.CreateSlice ("forest");
		Forest forest = obj.GetComponent<Forest> ();
		// Walkways are seeded only when none carry over: one or two of them.
		if (walkways.Count == 0) {
			int count = Random.Range (1, 3);
			for (int i = 0; i < count; i++) {
				int walkwayIndex;
				if (count == 1) {
					walkwayIndex = Random.Range (1, forest.walkability.Length - 1);
				} else {
					// Mathf.Lerp clamps t to 0..1. For length 10, both upper bounds come from 9.5
					// and round to 10. So i 0 draws from 0 to 9, while i 1 gets Random.Range(10,
					// 10), which the clamp below sets to 9.
					walkwayIndex = Random.Range (
						Mathf.RoundToInt (Mathf.Lerp (0, forest.walkability.Length - 1.0f / count, i / (count - 1.0f))),
						Mathf.RoundToInt (Mathf.Lerp (0, forest.walkability.Length - 1.0f / count, (i + 1) / (count - 1.0f))));
				}
				if (walkwayIndex < 0) {
					walkwayIndex = 0;
				}
				if (walkwayIndex >= forest.walkability.Length) {
					walkwayIndex = forest.walkability.Length - 1;
				}
				walkways.Add (new Walkway (walkwayIndex, Random.Range (3, 6)));
			}
		}
		forest.index = index;
		forest.transform.position += Vector3.forward * index;
		forest.Color ();
		forest.makeExterior (false, true, true, false);
		forest.SetFullyTraversable ();

		// Resets the count so that robot spacing in ForestPlatforms starts from the chasm start.
		spacesSinceBirds = 0;
		return forest;
	}

	public static Slice CreateChasmEnd(int index, bool[] previousTraversability, bool noPipes = false){
		if (walkways == null) {
			walkways = new List<Walkway> ();
		}
		GameObject obj = PrefabFactory.Instance.CreateSlice ("forestChasmEnd");
		Forest forest = obj.GetComponent<Forest> ();
		forest.index = index;
		forest.transform.position += Vector3.forward * index;
		forest.Color ();
		forest.makeExterior (false, true, true, false);
		forest.SetFullyTraversable ();
		// Emptying the list makes the next chasm seed fresh walkways.
		walkways.Clear ();
		return forest;
	}
}
