/*
 * Builds beach slices from prefabs and places each one along the forward axis by its index. The
 * factory methods set fields right after the object is created. Start later reads isStart and
 * isBoat to close sides of the walkability map, and the static tutorial flag chooses which sides.
 * Create also copies traversability from the previous slice and forces a two-cell opening through
 * the middle.
 */
using UnityEngine;

public class Beach : Slice {

	bool isStart;
	bool isBoat;

	public static bool tutorial = false;

	// Use this for initialization
	private void Start () {
		// Only start slices block sides. In the tutorial, left and right are closed, plus bottom
		// for the boat slice. Otherwise top and bottom are closed, plus left for the boat slice.
		if (isStart) {
			if (tutorial) {
				walkability[SIDE.LEFT] = false;
				walkability [SIDE.RIGHT] = false;
				if (isBoat) {
					walkability [SIDE.BOTTOM] = false;
				}
			} else {
				walkability[SIDE.TOP] = false;
				walkability [SIDE.BOTTOM] = false;
				if (isBoat) {
					walkability [SIDE.LEFT] = false;
				}
			}
		}
	}

	private void SetBeachTraversability() {

		for (int i = 0; i < traversability.Length; i++) {
			// Sets the two middle cells walkable and leaves the rest as SetTraversability copied
			// them: with length 10 that is indices 4 and 5, with length 7 indices 2 and 3.
			if (i >= traversability.Length/2 - 1 && i < traversability.Length/2 + 1) {
				traversability [i] = true;
				continue;
			}
		}
	}

	public static Slice CreateFirst (int index, bool[] previousTraversability) {
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice ("beachFirst");
		Beach beachComponent = sliceObject.GetComponent<Beach> ();
		beachComponent.index = index;
		beachComponent.transform.position += Vector3.forward * index;

		beachComponent.makeExterior (false, true, true, true);
		beachComponent.Color ();
		beachComponent.SetFullyTraversable ();
		beachComponent.isStart = true;
		beachComponent.isBoat = true;

		return beachComponent;
	}

	public static Slice Create (int index, bool[] previousTraversability) {
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice ("beach");
		Beach beachComponent = sliceObject.GetComponent<Beach> ();
		beachComponent.index = index;
		beachComponent.transform.position += Vector3.forward * index;

		// The previous slice's traversability is copied first, so the middle opening and interior
		// obstacles are applied on top of it. ComputeTraversability runs after every obstacle is
		// placed.
		beachComponent.SetTraversability (previousTraversability);
		beachComponent.SetBeachTraversability ();
		// Random.Range with int arguments excludes the upper bound, so the first argument is 1 to
		// 4.
		beachComponent.makeInterior (Random.Range(1, 5), false, true);
		beachComponent.makeExterior (false, true, true, true);
		beachComponent.Color ();
		beachComponent.ComputeTraversability ();

		return beachComponent;
	}

	public static Slice CreateBlank (int index, bool[] previousTraversability, bool start) {
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice ("beach");
		Beach beachComponent = sliceObject.GetComponent<Beach> ();
		beachComponent.index = index;
		beachComponent.transform.position += Vector3.forward * index;

		beachComponent.makeExterior (false, true, true, true);
		beachComponent.Color ();
		beachComponent.SetFullyTraversable ();
		beachComponent.isStart = true;
		// isStart ends up equal to start, so a blank slice blocks sides in Start only when this
		// asks for it.
		beachComponent.isStart = start;

		return beachComponent;
	}
}
