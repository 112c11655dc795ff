/*
 * Builds town park slices from named prefabs and places each at z equal to its index. SetObstacles
 * randomly fills static fields for swing side and fountain presence, which all later park slices
 * share. It must run first so that the blank and swing slices agree; blank slices block the same
 * three fountain columns that the swing slice fills.
 */
using UnityEngine;

public class Park : Slice {

	public static Park CreateBlank(int index, bool[] previousTraversability) {
		GameObject g = PrefabFactory.Instance.CreateSlice("townParkBlank");
		Park p =g.GetComponent<Park>();
		
		p.index = index;
		p.transform.position += Vector3.forward * index;
		p.Color();
		
		// Blocks columns 6–8 when swings are on one side, or 1–3 on the other, matching where
		// makeSwingObstacles places the fountain.
		if (swingSide) {
			if (hasFountain) {
				p.walkability[6] = false;
				p.walkability[7] = false;
				p.walkability[8] = false;
			}
		}
		else {
			if (hasFountain) {
				p.walkability[1] = false;
				p.walkability[2] = false;
				p.walkability[3] = false;
			}
		}
		
		p.makeFencing(FencingType.Interior, true, null, true, true);
		p.makeExterior(true, true, true, false);
		
		p.SetFullyTraversable();
		
		return p;
	}
	
	public static Slice CreateBuffer(int index, bool[] previousTraversability) {
		GameObject g = PrefabFactory.Instance.CreateSlice("townParkBuffer");
		Park p =g.GetComponent<Park>();
		
		p.index = index;
		p.transform.position += Vector3.forward * index;
		p.Color();
		
		p.makeFencing(FencingType.Interior, true, null, true, true);
		p.makeExterior(true, true, true, false);
		
		p.SetFullyTraversable();
		
		return p;
	}
	
	public static Park CreateSwings(int index, bool[] previousTraversability) {
		GameObject g = PrefabFactory.Instance.CreateSlice("townParkSwings");
		Park p =g.GetComponent<Park>();
		
		p.index = index;
		p.transform.position += Vector3.forward * index;
		p.Color();
		
		p.makeSwingObstacles();
		p.makeFencing(FencingType.Interior, true, null, true, true);
		p.makeExterior(true, true, true, false);
		
		return p;
	}
	
	/// <summary>
	/// Blocks columns ind and ind+3. The guard keeps ind+3 at most Length-2; with 10 columns, ind
	/// can be at most 5, which blocks 5 and 8.
	/// </summary>
	private void createSwing(int ind) {
		if (ind < 0 || ind >= walkability.Length-4) {
			return;
		}
		float x = ind;
		GameObject swingSetPrefab = PrefabFactory.Instance.CreateSwing();
		swingSetPrefab.transform.position += new Vector3(x, SurfaceHeight(), index);
		swingSetPrefab.transform.parent = transform;
		walkability[ind] = false;
		walkability[ind+3] = false;
	}
	
	private static bool swingSide;
	private static bool hasFountain;
	
	public static void SetObstacles() {
		// Integer Random.Range(0,2) yields 0 or 1, so each flag is true half the time.
		if (Random.Range(0,2) == 0) {
			swingSide = true;
		}
		else {
			swingSide = false;
		}
		
		if (Random.Range(0,2) == 0) {
			hasFountain = true;
		}
		else {
			hasFountain = false;
		}
	}
	
	private void makeSwingObstacles() {
		
		// The swing at 1 blocks columns 1 and 4 with the fountain or obstacle at 7. The swing at 5
		// blocks columns 5 and 8 with the fountain or obstacle at 2.
		if (swingSide) {
			createSwing(1);
			if (hasFountain) {
				GameObject fountain = PrefabFactory.Instance.CreateFountain();
				float x = 7f;
				fountain.transform.position += new Vector3(x,SurfaceHeight(),index);
				fountain.transform.parent = transform;
				walkability[6] = false;
				walkability[7] = false;
				walkability[8] = false;
			}
			else {
				createObstacle(7, 0, 0, -1);
			}
		}
		else {
			createSwing(5);
			if (hasFountain) {
				GameObject fountain = PrefabFactory.Instance.CreateFountain();
				float x = 2f;
				fountain.transform.position += new Vector3(x,SurfaceHeight(),index);
				fountain.transform.parent = transform;
				walkability[1] = false;
				walkability[2] = false;
				walkability[3] = false;
			}
			else {
				createObstacle(2, 0, 0, -1);
			}
		}
	}
}
