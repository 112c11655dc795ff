/*
 * Builds pen slices from the "pen" prefab at z equal to index: blanks, entrance and exit rows of
 * fencing, and interiors that may spawn a Raptor. The static lastRaptor is reset by CreateEntrance
 * and holds the last slice index that got a Raptor. Each creator places its obstacles and exterior
 * and then calls ComputeTraversability.
 */
using UnityEngine;

public class Pen : Slice {

	/*
	   1. Blank pen slice
	   
	   2. Entrance w/ ground-mounted fence on either side
	   
	   3. Exit w/ ground-mounted fence on either side
	   
	   4. Interior w/ polygonal fence & a Raptor sometimes
	   
	   5. Interior blank
	 */
	
	private const int minObstacles = 0;
	private const int maxObstacles = 2;
	private const int minStartRaptorSpacing = 5;
	
	public static Slice CreateBlank(int index, bool[] previousTraversability) {
		GameObject g = PrefabFactory.Instance.CreateSlice("pen");
		Pen p = g.GetComponent<Pen>();
		p.index = index;
		p.transform.position += Vector3.forward * index;
		p.Color();
		
		p.SetTraversability(previousTraversability);
		
		
		p.SetFullyTraversable();

		p.makeExterior(false, true, true, false);
		p.ComputeTraversability();
		
		return p;
	}
	
	public static Slice CreateEntrance(int index, bool[] previousTraversability) {
		// Entering a pen resets shared state, so Raptor spacing counts from this slice.
		Ride.inField = false;
		lastRaptor = 0;
		
		GameObject g = PrefabFactory.Instance.CreateSlice("pen");
		Pen p = g.GetComponent<Pen>();
		p.index = index;
		p.transform.position += Vector3.forward * index;
		p.Color();
		
		p.createFenceObstacle(0,1,0);
		p.createFenceObstacle(p.walkability.Length-1,2,0);
		
		int bkn = -1;
		int hasSwing = 0;
		// Inner columns get fence pieces, except for gaps. A gap opens with a special piece,
		// leaves bkn empty columns, and closes with another special piece. For example, bkn=2
		// starting at column 3 puts pieces at 3 and 6 and leaves 4 and 5 empty.
		for(int i = 1; i < p.walkability.Length-1; i++) {
			if (bkn < 0) {
				// Gaps start by coin flip before column Length-5. At Length-5 one is forced if
				// none is open, with a width of 1–2 so that its closing piece still lands by
				// Length-2.
				if (Random.Range(0,2) == 0 && i < p.walkability.Length-5 || (hasSwing == 0 && i == p.walkability.Length-5) ) {
					bkn = Random.Range(1,i==p.walkability.Length-5 ? 3 : 4);
					p.createSpecialObstacle(i,0,2,false,false);
					// Skipping the decrement here makes bkn count only the empty columns that
					// follow.
					continue;
				}
			}
			if (bkn == 0) {
				p.createSpecialObstacle(i,1,2,false,false);
			} else if (bkn < 0) {
				p.createFenceObstacle(i,0,2);
			}
			
			bkn--;
		}
		
		p.makeExterior(false, true, true, false);
		p.ComputeTraversability();
		
		return p;
	}
	
	public static Slice CreateExit(int index, bool[] previousTraversability) {
		GameObject g = PrefabFactory.Instance.CreateSlice("pen");
		Pen p = g.GetComponent<Pen>();
		p.index = index;
		p.transform.position += Vector3.forward * index;
		p.Color();
		
		p.createFenceObstacle(0,3,0);
		p.createFenceObstacle(p.walkability.Length-1,4,0);
		
		int bkn = -1;
		int hasSwing = 0;
		// Same gap pattern as the entrance, with the two special piece variants swapped and fence
		// variant 0.
		for(int i = 1; i < p.walkability.Length-1; i++) {
			if (bkn < 0) {
				if (Random.Range(0,2) == 0 && i < p.walkability.Length-5 || (hasSwing == 0 && i == p.walkability.Length-5) ) {
					bkn = Random.Range(1,i==p.walkability.Length-5 ? 3 : 4);
					p.createSpecialObstacle(i,1,0,false,false);
					continue;
				}
			}
			if (bkn == 0) {
				p.createSpecialObstacle(i,0,0,false,false);
			} else if (bkn < 0) {
				p.createFenceObstacle(i,0,0);
			}	
			bkn--;
		}
		
		p.makeExterior(false, true, true, false);
		
		p.ComputeTraversability();
		
		return p;
	}
	
	private static int lastRaptor = 0;
	
	public static Slice CreateInterior(int index, bool[] previousTraversability) {
		GameObject g = PrefabFactory.Instance.CreateSlice("pen");
		Pen p =g.GetComponent<Pen>();
		p.index = index;
		p.transform.position += Vector3.forward * index;
		p.Color();
		
		p.SetTraversability(previousTraversability);
		
		p.makeFencing(FencingType.Interior, false, null, true, true);
		
		p.makeInterior(Random.Range(0,3), true, false);

		// Raptors are allowed from index 50 on, or when at least 5 slices have passed since the
		// last one. Example: the last one at 12 allows a Raptor at 17 but not at 16.
		if (index >= 50 || index - lastRaptor >= minStartRaptorSpacing) {
			int raptorIndex = p.GetFreeIndex(false);
			// A free column must exist, and even then a Raptor appears only half the time.
			if (raptorIndex != -1 && Random.Range(0,2) == 0) {
				Raptor.Create(p, raptorIndex);
				lastRaptor = index;
			}
		}
		
		p.makeExterior(false, true, true, false);
		
		p.ComputeTraversability();
		
		return p;
	}
	
	public static Slice CreateInteriorBlank(int index, bool[] previousTraversability) {
		GameObject g = PrefabFactory.Instance.CreateSlice("pen");
		Pen p =g.GetComponent<Pen>();
		p.index = index;
		p.transform.position += Vector3.forward * index;
		p.Color();
		
		p.SetTraversability(previousTraversability);
		
		p.makeFencing(FencingType.Interior, false, null, true, true);
		
		p.makeExterior(false, true, true, false);
		
		p.ComputeTraversability();
		
		return p;
	}
}
