/*
 * Builds the slices of the tutorial stretch, with one static factory per layout. Every factory
 * runs the same opening: it gets a tutorial prefab from PrefabFactory, takes its TutorialJH
 * component, sets index and moves the slice that many units along z, then derives colorParam from
 * the index and calls Color. It then places fences, special obstacles, zombies and trigger prefabs
 * at fixed x columns, marks open columns in traversability, and finishes with makeExterior; most
 * layouts call makeInterior first. The column constants are shared, so a lane left open by one
 * layout lines up with the lane the next layout fences around.
 */
using System;
using UnityEngine;

public class TutorialJH : Slice
{
	#region Tunable Parameters


	/// <summary>
	/// These are the target colors that Color() blends toward: tropicsMatAlternate for
	/// even-numbered parts and tropicsMat for odd ones. Only their color is read.
	/// </summary>
	[SerializeField]
	private Material                         tropicsMat;
	
	[SerializeField]
	private Material                         tropicsMatAlternate;
	#endregion
	
	/// <summary>
	/// These are trigger prefabs, picked by position. The factories use entries 1 to 5, so the
	/// array needs at least six entries, and each used entry must be a GameObject, since the "as
	/// GameObject" cast otherwise gives null and the next transform access throws.
	/// </summary>
	public UnityEngine.Object[] triggers;
	
	#region Assets
	#endregion
	
	/// <summary>
	/// These are the x columns of the tutorial lanes. The same number indexes traversability and is
	/// used as the world x of the triggers placed on that lane.
	/// </summary>
	private const int                    firstPathX = 7;

	private const int                    centerPathX = 5;

	private const int                    secondPathX = 4;
	
	/// <summary>
	/// Random.Range with ints excludes its upper bound, so Range(minObstacles, maxObstacles + 1)
	/// always yields 10, and every makeInterior call below receives exactly 10.
	/// </summary>
	private const int                    minObstacles = 10;
	
	private const int                    maxObstacles = 10;

	/// <summary>
	/// This is a 0-to-1 blend weight set by Mathf.InverseLerp(8, 25, index). An index of 8 or less
	/// gives 0, 25 or more gives 1, and index 12 gives 4/17 ≈ 0.24. It must be assigned before
	/// Color() runs, because Color reads it.
	/// </summary>
	private float                        colorParam;

	private Renderer                     renderer;
	#region Public Interface
	
	private const string tutID = "tutorial";
	private const int tutSlices = 25;
	/// <summary>
	/// Carries the previous slice's traversability forward and forces columns 3, 4 and 5 open; it
	/// places no obstacles and adds no interior. The forced values come after SetTraversability so
	/// they override the inherited ones, and before ComputeTraversability so the recompute includes
	/// them.
	/// </summary>
	public static Slice CreateBlank(int index, bool[] previousTraversability)
	{
		
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index); 
		
		slice.Color();
		
		slice.SetTraversability(previousTraversability);

		slice.traversability[4] = true;
		slice.traversability[5] = true;
		slice.traversability[3] = true;
		slice.ComputeTraversability();
		
		
		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
	/// <summary>
	/// Opens the center column 5 and guards it according to index. Index above 0 fences columns 4
	/// and 6, index -1 or -2 marks 4 and 6 open as well, and index 0 puts a special obstacle at
	/// column 4. Below -2 nothing is placed or marked before the interior fill.
	/// </summary>
	public static Slice CreateCenterPath(int index)
	{

		
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();
		
		if (index >= -2)
		{
			if(index > 0)
			{
				slice.createFenceObstacle(centerPathX-1, 0, 1);
				slice.createFenceObstacle(centerPathX+1, 0, 1);
			}
			else if(index == -1 || index == -2)
			{
				slice.traversability[centerPathX-1] = true;
				slice.traversability[centerPathX+1] = true;
			}
			else
			{
				// Only index 0 reaches this branch: the outer test excludes values below -2, and
				// the earlier branches take every other value.
				slice.createSpecialObstacle(centerPathX-1, 0, 0, false, false);
			}
			slice.traversability[centerPathX] = true;
		}
		
		slice.makeInterior(UnityEngine.Random.Range(minObstacles, maxObstacles +1), false, false);
		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
	
	/// <summary>
	/// Fences every column except 4: columns 0 to 2, column 3, and column 5 upward to
	/// walkability.Length - 1. Column 5 receives two fence calls, first with (4, 0) and then with
	/// (0, 0) from the loop. There is no interior fill.
	/// </summary>
	public static Slice CreateSecondPathExit(int index)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();
		
		for(int i = 0; i < secondPathX-1; i++)
		{
			slice.createFenceObstacle(i, 0, 0);
		}
		slice.createFenceObstacle(secondPathX-1, 1, 0);
		slice.createFenceObstacle(secondPathX+1, 4, 0);
		
		slice.traversability[secondPathX] = true;
		
		for(int i = secondPathX+1; i < slice.walkability.Length; i++)
		{
			slice.createFenceObstacle(i, 0, 0);
		}

		// triggers[5] is placed on column 4 at the surface height with z = index. Parenting it to
		// the slice keeps it in the slice's hierarchy.
		GameObject trigger = Instantiate(slice.triggers[5]) as GameObject;
		trigger.transform.position = new Vector3(secondPathX,	
			                                     slice.SurfaceHeight(),	
			                                     index);
		trigger.transform.parent = slice.transform;

		
		
		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
	
	/// <summary>
	/// This is a plain column-4 corridor: fences on columns 3 and 5, with column 4 marked open
	/// before the fill.
	/// </summary>
	public static Slice CreateSecondPath(int index)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		
		slice.Color();
		
		slice.createFenceObstacle(secondPathX-1, 0, 1);
		slice.createFenceObstacle(secondPathX+1, 0, 1);
		slice.traversability[secondPathX] = true;
		
		slice.makeInterior(UnityEngine.Random.Range(minObstacles, maxObstacles +1), false, false);
		
		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
	
	/// <summary>
	/// This is the column-4 corridor again, with different arguments on column 3's fence and extra
	/// fences on columns 6 and 7. The loop runs for i = 7 and 6, so column 6 gets a second call.
	/// </summary>
	public static Slice CreateSecondPathBlockage(int index)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();

		slice.createFenceObstacle(6, 4, 0);
		for(int i = 7; i > 5; i--) 
		{
			slice.createFenceObstacle(i, 0, 0);	
		}	
		
		slice.createFenceObstacle(secondPathX-1, 2, 0);
		slice.createFenceObstacle(secondPathX+1, 0, 1);
		slice.traversability[secondPathX] = true;
		
		slice.makeInterior(UnityEngine.Random.Range(minObstacles, maxObstacles +1), false, false);
		
		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
	
	/// <summary>
	/// Special obstacles at columns 6 and 8 flank a zombie at column 7, which is marked open beside
	/// the column-4 corridor. AddZombie can return null, so the tutorial conversion is guarded.
	/// </summary>
	public static Slice CreateSecondPathZombie(int index)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();

		slice.createSpecialObstacle(6, 3, 0, false, false);
		Enemy zombie = slice.AddZombie(7);
		if (zombie != null) {
			zombie.MakeTutorialEnemy ();
		}
		slice.createSpecialObstacle(8, 3, 0, false, false);
		
		slice.createFenceObstacle(secondPathX-1, 0, 1);
		slice.createFenceObstacle(secondPathX+1, 0, 1);

		slice.traversability[7] = true;
		slice.traversability[secondPathX] = true;	
		
		slice.makeInterior(UnityEngine.Random.Range(minObstacles, maxObstacles +1), false, false);
		
		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
	
	/// <summary>
	/// Fences columns 6 and 7, then columns 8 and 6 again with other arguments, then column 4. Only
	/// column 5, between the fences at 4 and 6, is marked open.
	/// </summary>
	public static Slice CreateFirstKinkPre(int index)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();
		
		for(int i = firstPathX-1; i <= firstPathX; i++)
		{
			slice.createFenceObstacle(i, 0, 0);
		}	
		slice.createFenceObstacle(firstPathX+1, 3, 0);
		
		slice.createFenceObstacle(firstPathX-1, 1, 0);
		slice.createFenceObstacle(secondPathX, 0, 1);
		
		slice.traversability[5] = true;
		
		slice.makeInterior(UnityEngine.Random.Range(minObstacles, maxObstacles +1), false, false);
		
		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
	
	/// <summary>
	/// Fences at 4 and 8 bound the open span from firstPathX - 2 to firstPathX (columns 5 to 7),
	/// joining the center column to the first-path column. triggers[1] sits at column 5.
	/// </summary>
	public static Slice CreateFirstKink(int index)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();

		slice.createFenceObstacle(secondPathX, 0, 1);
		slice.createFenceObstacle(firstPathX+1, 0, 1);
		
		for(int i = firstPathX-2; i <= firstPathX; i++)
		{
			slice.traversability[i] = true;
		}

		GameObject trigger = Instantiate(slice.triggers[1]) as GameObject;
		trigger.transform.position = new Vector3(5,	
		                                         slice.SurfaceHeight(),	
		                                         index);
		trigger.transform.parent = slice.transform;

		slice.makeInterior(UnityEngine.Random.Range(minObstacles, maxObstacles +1), false, false);
		
		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
	
	/// <summary>
	/// Marks columns 7 and 5 open. The loop from 3 + 2 while i &lt; 6 runs once and fences column
	/// 5. Column 6 receives (2, 0) and then (1, 0), and column 8 receives (0, 1). triggers[2] sits
	/// at column 7.
	/// </summary>
	public static Slice CreateFirstKinkPost(int index)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();

		slice.createFenceObstacle(6+2, 0, 1);
		slice.traversability[7] = true;
		
		slice.createFenceObstacle(4+2, 2, 0);
		
		for(int i = 3+2; i < 6; i++)
		{
			slice.createFenceObstacle(i, 0, 0);
		}

		slice.createFenceObstacle(6, 1, 0);
		slice.traversability[3+2] = true;		
		
		GameObject trigger = Instantiate(slice.triggers[2]) as GameObject;
			 trigger.transform.position = new Vector3(7,
						                              slice.SurfaceHeight(),	
		                                              index);
		             trigger.transform.parent = slice.transform;
		
		slice.makeInterior(UnityEngine.Random.Range(minObstacles, maxObstacles +1), false, false);
		
		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
	
	/// <summary>
	/// Column 8 is fenced and 7 is open. Fences go on columns 6 (twice), 5, 4 and 3, and then
	/// column 4 is marked open. A special obstacle goes at column 2, and createObstacle fills
	/// columns 2, 1 and 0, counting down. triggers[2] sits at column 7.
	/// </summary>
	public static Slice CreateSecondKinkPre(int index)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();
		
		slice.createFenceObstacle(8, 0, 1);
		slice.traversability[7] = true;
		
		slice.createFenceObstacle(6, 4, 0);
		
		for(int i = 4; i < 7; i++)
		{
			slice.createFenceObstacle(i, 0, 0);
		}	
		slice.createFenceObstacle(3, 2, 0);
		
		
		slice.traversability[secondPathX] = true;
		slice.createSpecialObstacle(-2+secondPathX, 2, 0, false, false);
		for(int i = 2; i >= 0; i--) 
		{
			slice.createObstacle(i, 0, 0, -1);
		}

		GameObject trigger = Instantiate(slice.triggers[2]) as GameObject;
		trigger.transform.position = new Vector3(7,	
		                                         slice.SurfaceHeight(),	
		                                         index);
		trigger.transform.parent = slice.transform;

		
		slice.makeInterior(UnityEngine.Random.Range(minObstacles, maxObstacles +1), false, false);
		
		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
	
	/// <summary>
	/// Opens columns 4 to 7 and column 2, where a guarded tutorial zombie stands between a special
	/// obstacle at 3 and an obstacle at 1. Two triggers are placed: triggers[4] at column 5 and
	/// triggers[3] at column 7.
	/// </summary>
	public static Slice CreateSecondKink(int index)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();
		
		slice.createFenceObstacle(8, 0, 1);
		
		for(int i = 4; i <= 7; i++)
		{
			slice.traversability[i] = true;
		}

		GameObject trigger = Instantiate(slice.triggers[4]) as GameObject;
		trigger.transform.position = new Vector3(5,	
		                                         slice.SurfaceHeight(),	
		                                         index);
		trigger.transform.parent = slice.transform;

		slice.createSpecialObstacle(-1+secondPathX, 2, 0, false, false);
		Enemy zombie = slice.AddZombie(2);
		if (zombie != null) {
			zombie.MakeTutorialEnemy ();
		}
		slice.traversability[2] = true;
		slice.createObstacle(1, 0, 0, -1);

		GameObject trigger1 = Instantiate(slice.triggers[3]) as GameObject;
		trigger1.transform.position = new Vector3(7,	
		                                         slice.SurfaceHeight(),	
		                                         index);
		trigger1.transform.parent = slice.transform;

		slice.makeInterior(UnityEngine.Random.Range(minObstacles, maxObstacles +1), false, false);

		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
	
	/// <summary>
	/// Fences columns 8, 6, 5 and 3, puts a special obstacle at 7, and leaves column 4 open; a
	/// second special obstacle goes at column 2. The loop from 6 while i &lt; 7 runs once.
	/// </summary>
	public static Slice CreateSecondKinkPost(int index)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();

		slice.createFenceObstacle(8, 4, 0);
		for(int i = 6; i < 7; i++)
		{
			slice.createFenceObstacle(i, 0, 0);
		}	
		
		slice.createSpecialObstacle(3+secondPathX, 2, 0, false, false);
		
		slice.createFenceObstacle(1+secondPathX, 2, 0);
		slice.createFenceObstacle(secondPathX-1, 0, 1);
		
		slice.traversability[secondPathX] = true;		
		
		slice.createSpecialObstacle(-2+secondPathX, 3, 0, false, false);

		slice.makeInterior(UnityEngine.Random.Range(minObstacles, maxObstacles +1), false, false);
		
		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
		
	/// <summary>
	/// This is a column-7 corridor: fences at 6 and 8, with column 7 marked open before the fill.
	/// </summary>
	public static Slice CreateFirstPath(int index)
	{		
				
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();

		slice.createFenceObstacle(firstPathX-1, 0, 1);
		slice.createFenceObstacle(firstPathX+1, 0, 1);
		slice.traversability[firstPathX] = true;
		slice.makeInterior(UnityEngine.Random.Range(minObstacles, maxObstacles +1), false, false);
		
		slice.makeExterior(false, true, true, false);
		
		slice.colorParam = Mathf.InverseLerp(8, 25, index);	
		
		return slice;
	}
	
	/// <summary>
	/// Same layout as CreateFirstPath, with triggers[2] placed on column 7.
	/// </summary>
	public static Slice CreateFirstPathPistol(int index)
	{
		
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);

		slice.Color();
		
		slice.createFenceObstacle(firstPathX-1, 0, 1);
		slice.createFenceObstacle(firstPathX+1, 0, 1);

		GameObject trigger = Instantiate(slice.triggers[2]) as GameObject;
		trigger.transform.position = new Vector3(firstPathX,
	                                             slice.SurfaceHeight(),
		                                         index);
		trigger.transform.parent = slice.transform;
		slice.traversability[firstPathX] = true;

		slice.makeInterior(UnityEngine.Random.Range(minObstacles, maxObstacles +1), false, false);
		
		slice.makeExterior(false, true, true, false);
		
		slice.colorParam = Mathf.InverseLerp(8, 25, index);	
		
		return slice;
	}
	
	
	
	
		
	
	/// <summary>
	/// Recolors each part in alternateMaterialParts. On even indices it first swaps in
	/// alternateMaterials[i], reusing the last entry when there are fewer materials than parts, so
	/// alternateMaterials must then be non-empty; odd indices keep their current material. It then
	/// moves each color toward the tropics color by Mathf.Lerp(0.1, 0.9, colorParam): 10% of the
	/// way at colorParam 0, 50% at 0.5 and 90% at 1.
	/// </summary>
	public override void Color()
	{		
		
		for(int i = 0; i < alternateMaterialParts.Length; i++) {
			renderer = alternateMaterialParts[i].GetComponent<Renderer>();
			
			//Use alternate materials
			if(index % 2 == 0) {
				
				//Select material if there are enough
				if(i < alternateMaterials.Length) {
					renderer.material = alternateMaterials[i];
				}
				else {
					renderer.material = alternateMaterials[alternateMaterials.Length - 1];
				}
			}
			
			renderer.material.color = UnityEngine.Color.Lerp(renderer.material.color, 
			                                     (i % 2 == 0)? tropicsMatAlternate.color : tropicsMat.color, 
			                                     Mathf.Lerp(0.1f, 0.9f, colorParam));
		}
	}
	
	
	
	/// <summary>
	/// This is a filler slice: the previous traversability is carried in, makeInterior is asked for
	/// 2, and ComputeTraversability runs after the fill.
	/// </summary>
	public static Slice CreateSparse(int index, bool[] previousTraversability)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();
		
		slice.SetTraversability(previousTraversability);
		
		slice.makeInterior(2, false, false);
		
		slice.ComputeTraversability();
		
		
		slice.makeExterior(false, true, true, false);
		
		return slice;
	}
	
	/// <summary>
	/// Like CreateSparse, but it adds one zombie at a random column from 0 to walkability.Length -
	/// 1 instead of an interior fill. This zombie is not passed to MakeTutorialEnemy.
	/// </summary>
	public static Slice CreateSparseZombies(int index, bool[] previousTraversability)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(TutorialJH.tutID);		
		TutorialJH slice = obj.GetComponent<TutorialJH>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.colorParam = Mathf.InverseLerp(8, 25, index);
		slice.Color();
		
		slice.SetTraversability(previousTraversability);
		
		slice.AddZombie(UnityEngine.Random.Range(0, slice.walkability.Length));	

		
		slice.ComputeTraversability();
		
		
		slice.makeExterior(false, true, true, false);


		
		return slice;
	}
	#endregion

}
