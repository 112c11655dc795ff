/*
 * Builds the snow-themed track slices. Each static factory spawns a named prefab through
 * PrefabFactory, moves it forward by its index and colors it. It then sets which lanes can be
 * walked or traversed and calls ComputeTraversability. The rock and chasm variants start from the
 * previous slice's traversability, carve out one free span and call AddTrooper, which may place a
 * Yeti or a Gunner. The static startIndex and lastTrooperIndex are shared by all snow slices and
 * space enemies along the track.
 */
using UnityEngine;

public class Snow : Slice
{

    const int minRocks = 0;
    const int maxRocks = 3;
    /// <summary>
    /// Index of the most recent CreateFirst slice; AddTrooper places nothing within
    /// maxTrooperSpacing slices after it.
    /// </summary>
    static int startIndex = 0;
    /// <summary>
    /// Index of the last slice that received a trooper, shared across every snow slice.
    /// </summary>
    public static int lastTrooperIndex;
    /// <summary>
    /// No trooper is placed within this distance of startIndex, and within this distance of
    /// lastTrooperIndex one is placed only with chance 1/probability.
    /// </summary>
    const int maxTrooperSpacing = 5;

	/// <summary>
	/// Unlike CreateBlank, adds no exterior and ignores previousTraversability; it only colors the
	/// slice and opens every lane.
	/// </summary>
	public static Slice CreateTotalBlank(int index, bool[] previousTraversability)
	{
		GameObject go = PrefabFactory.Instance.CreateSlice("snow");
		Snow snow = go.GetComponent<Snow>();
		snow.index = index;
		snow.transform.position += Vector3.forward*index;	
		snow.Color();
		snow.SetFullyTraversable();
		snow.ComputeTraversability();
		return snow;
	}

    public static Slice CreateBlank(int index, bool[] previousTraversability)
    {
        GameObject go = PrefabFactory.Instance.CreateSlice("snow");
        Snow snow = go.GetComponent<Snow>();
        snow.index = index;
        snow.transform.position += Vector3.forward * index;
        snow.Color();
        snow.SetFullyTraversable();
        snow.makeExterior(false, true, true, true);
        snow.ComputeTraversability();
        return snow;
    }

    public static Slice CreateRocks(int index, bool[] previousTraversability)
    {
        GameObject go = PrefabFactory.Instance.CreateSlice("snow");
        Snow snow = go.GetComponent<Snow>();
        snow.index = index;
		snow.transform.position += Vector3.forward * index;
		snow.SetTraversability(previousTraversability);
		snow.Color();

		snow.makeExterior(false,true,true,true);
        // A rock is placed only if a span exactly two lanes wide was found; the check treats
        // startIndex -1 as no span.
        IndexSpan indexSpan = snow.GetFreeIndexSpan(2);
        if (indexSpan.startIndex != -1 && indexSpan.width == 2)
        {
            // Integer Range excludes its upper bound, so this is a one-in-three chance.
            if (Random.Range(0, 3) == 0)
            {
                GameObject rock = snow.createSpecialObstacle(indexSpan.startIndex, 0, 0,false,false);
                Colorable rockColor = rock.GetComponent<Colorable>();
                if (rockColor != null)
                {
                    rockColor.Color(snow.alternateMaterialParts[0].GetComponent<Renderer>().material);
                }
                // Only the span's second lane, startIndex+1, is marked blocked; startIndex itself
                // stays open.
                snow.walkability[indexSpan.startIndex + 1] = false;
				snow.traversability[indexSpan.startIndex+1]=false;
            }
        }
		snow.makeInterior (Random.Range(0,4),false, true);
		snow.AddTrooper ();
        snow.ComputeTraversability();
        return snow;
    }

    public static Slice CreateFirst(int index, bool[] previousTraversability)
    {
        GameObject go = PrefabFactory.Instance.CreateSlice("snowFirst");
        Snow snow = go.GetComponent<Snow>();
        snow.index = index;
        snow.transform.position += Vector3.forward * index;
        snow.Color();
        snow.SetFullyTraversable();
        snow.makeExterior(false, true, true, true);
		// Ten fake exterior rows at offsets -1 through -10.
		for (int i = 1; i <= 10; i++) {
			snow.makeFakeExterior (false,true,true,-i);
		}
        snow.ComputeTraversability();
        // Recorded here so AddTrooper keeps the next maxTrooperSpacing slices free of enemies.
        startIndex = index;
        return snow;
    }

    public static Slice CreateLast(int index, bool[] previousTraversability)
    {
        GameObject go = PrefabFactory.Instance.CreateSlice("snowLast");
        Snow snow = go.GetComponent<Snow>();
        snow.index = index;
        snow.transform.position += Vector3.forward * index;
        snow.Color();
        snow.SetFullyTraversable();
        snow.makeExterior(false, true, true, true);
        // Nine rows at offsets 1 through 9; the first argument of makeFakeInterior is drawn from i
        // to 10, so its minimum grows with the offset.
        for (int i = 1; i < 10; i++)
        {
            snow.makeFakeInterior(Random.Range(i, 11),false,false,i);
            snow.makeFakeExterior(false, true, true, i);
        }
        snow.ComputeTraversability();
		// Every last slice gets a Yeti at lane 4, whatever the trooper spacing.
		Yeti.Create(snow, 4);
        return snow;
    }

    public static Slice CreateChasm(int index, bool[] previousTraversability)
    {
        GameObject go = PrefabFactory.Instance.CreateSlice("snowChasm");
        Snow snow = go.GetComponent<Snow>();
        snow.index = index;
        snow.transform.position += Vector3.forward * index;
        snow.Color();

		snow.SetTraversability (previousTraversability);
      
        // The requested width is 1, 2 or 3 lanes.
        IndexSpan indexSpan = snow.GetFreeIndexSpan(Random.Range(1,4));
       
		// There are three layouts. A gap that touches the left edge (start 0) or the right edge
		// shrinks the first ground part and destroys the second. A gap in the middle resizes both
		// parts around it.
		if (indexSpan.startIndex == 0) {
			Vector3 firstSize = snow.alternateMaterialParts [0].localScale;
			Vector3 newSize = firstSize;
			// Example: with 10 lanes and width 2, the ground part is scaled to 8/10 of its width
			// and moved right by a net width/2 = 1 unit.
			newSize.Scale (new Vector3 ((float)(snow.walkability.Length - indexSpan.width) / (float)snow.walkability.Length, 1f, 1f));
			snow.alternateMaterialParts [0].localScale = newSize;
			snow.alternateMaterialParts [0].position += Vector3.left * indexSpan.width * 0.5f + Vector3.right * indexSpan.width;

			// The gap lanes are marked deadly, untraversable and unwalkable before the interior,
			// traversability and trooper steps run, so those steps see the gap as blocked.
			for (int i = indexSpan.startIndex; i < indexSpan.startIndex + indexSpan.width; i++) {
				snow.death [i] = true;
				snow.traversability [i] = false;
				snow.walkability [i] = false;
			}

			snow.makeInterior (Random.Range (0, 4), false, true);
			snow.ComputeTraversability ();
			snow.AddTrooper ();

			// walkability is restored afterwards, while death and traversability stay set.
			for (int i = indexSpan.startIndex; i < indexSpan.startIndex + indexSpan.width; i++) {
				snow.walkability [i] = true;
			}
			Destroy (snow.alternateMaterialParts [1].gameObject);
		} else if (indexSpan.startIndex + indexSpan.width == snow.walkability.Length) {
			Vector3 firstSize = snow.alternateMaterialParts [0].localScale;
			Vector3 newSize = firstSize;
			newSize.Scale (new Vector3 ((float)(snow.walkability.Length - indexSpan.width) / (float)snow.walkability.Length, 1f, 1f));
			snow.alternateMaterialParts [0].localScale = newSize;
			// Right-edge gap: the part is moved left by width/2, for example 1 unit for width 2.
			snow.alternateMaterialParts [0].position += Vector3.left * indexSpan.width * 0.5f;

			for (int i = indexSpan.startIndex; i < indexSpan.startIndex + indexSpan.width; i++) {
				snow.death [i] = true;
				snow.traversability [i] = false;
				snow.walkability [i] = false;
			}

			snow.makeInterior (Random.Range (0, 4), false, true);
			snow.ComputeTraversability ();
			snow.AddTrooper ();

			for (int i = indexSpan.startIndex; i < indexSpan.startIndex + indexSpan.width; i++) {
				snow.walkability [i] = true;
			}
			Destroy (snow.alternateMaterialParts [1].gameObject);
		}
		else if (indexSpan.startIndex != -1 && indexSpan.width != 0)
        {
            Vector3 firstSize = snow.alternateMaterialParts[0].localScale;
            Vector3 newSize = firstSize;
            // Middle gap, example with 10 lanes, start 4 and width 2: the left part is scaled to
            // 4/10 and moved left by (10-4)/2 = 3.
            newSize.Scale(new Vector3((float)indexSpan.startIndex / (float)snow.walkability.Length, 1f, 1f));
            snow.alternateMaterialParts[0].localScale = newSize;
            snow.alternateMaterialParts[0].position += Vector3.left*(snow.walkability.Length-indexSpan.startIndex) * 0.5f;

            Vector3 secondSize = snow.alternateMaterialParts[1].localScale;
            Vector3 secondNewSize = secondSize;
            // Same example: the right part is scaled to (10-6)/10 = 4/10 and moved right by a net
            // 6/2 = 3.
            secondNewSize.Scale(new Vector3((float)(snow.walkability.Length - (indexSpan.startIndex + indexSpan.width)) / (float)snow.walkability.Length, 1f, 1f));
            snow.alternateMaterialParts[1].localScale = secondNewSize;
            snow.alternateMaterialParts[1].position += Vector3.left * (indexSpan.startIndex + indexSpan.width) * 0.5f + Vector3.right*(indexSpan.startIndex + indexSpan.width);

			for (int i = indexSpan.startIndex; i < indexSpan.startIndex + indexSpan.width; i++) {
				snow.death [i] = true;
				snow.traversability [i] = false;
				snow.walkability [i] = false;
			}

			snow.makeInterior (Random.Range (0, 4), false, true);
			snow.ComputeTraversability ();
			snow.AddTrooper ();

			for (int i = indexSpan.startIndex; i < indexSpan.startIndex + indexSpan.width; i++) {
				snow.walkability [i] = true;
			}
        }
        else
        {
            // When no span is found there is no gap, no interior and no trooper, only the
            // traversability computation.
            snow.ComputeTraversability();
        }

        GameObject specialObstacle = null;
        Colorable specialObstacleColor = null;

		// This coin flip decides whether the obstacle sits on the span's last lane instead of its
		// first.
		bool specialOnOtherEdge = Random.Range(0, 2) == 0;
		bool specialFacesOtherWay = Random.Range(0, 2) == 0;
        if (indexSpan.startIndex != -1)
        {
            // The second argument is width-1, so widths 1 to 3 map to 0 to 2; any other width
            // leaves no obstacle.
            switch (indexSpan.width)
            {
                case 1:
                    {
						specialObstacle = snow.createSpecialObstacle((specialOnOtherEdge)?indexSpan.startIndex+indexSpan.width-1:indexSpan.startIndex, 0, 0,specialOnOtherEdge,true);
                        specialObstacleColor = specialObstacle.GetComponent<Colorable>();
                        break;
                    }
                case 2:
                    {
						specialObstacle = snow.createSpecialObstacle((specialOnOtherEdge)?indexSpan.startIndex+indexSpan.width-1:indexSpan.startIndex, 1, 0, specialOnOtherEdge, true);
						specialObstacleColor = specialObstacle.GetComponent<Colorable>();
                        break;
                    }
                case 3:
                    {
						specialObstacle = snow.createSpecialObstacle((specialOnOtherEdge)?indexSpan.startIndex+indexSpan.width-1:indexSpan.startIndex, 2, 0, specialOnOtherEdge, true);
						specialObstacleColor = specialObstacle.GetComponent<Colorable>();
                        break;
                    }
            }
        }
		if (specialFacesOtherWay && specialObstacle != null) {
			// Negating the z scale mirrors the obstacle so it faces the other way.
			specialObstacle.transform.localScale = new Vector3 (specialObstacle.transform.localScale.x, specialObstacle.transform.localScale.y, -specialObstacle.transform.localScale.z);
		}
        if (specialObstacleColor != null && snow.alternateMaterialParts.Length > 0)
        {
            specialObstacleColor.Color(
                snow.alternateMaterialParts[0].GetComponent<Renderer>().material);
        }

        // Here the exterior is added last, after the ground parts have been resized.
        snow.makeExterior(false, true, true, true);
        return snow;
    }
		
	private void AddTrooper ()
	{
		// The chance divisor drops from 5 up to index 300 to 4, then 3, then 2 past index 1000, so
		// enemies become more frequent further along.
		int probability = 5;
		if (index > 1000) {
			probability = 2;
		} else if (index > 600) {
			probability = 3;
		} else if (index > 300) {
			probability = 4;
		}
		// This parses as (roll != 0 && near last trooper) || near start. Example: index 303 with
		// the last trooper at 300 gives a 1-in-4 chance to place one; index 310 always goes on to
		// place one.
		if (Random.Range (0, probability) != 0 && (index -lastTrooperIndex) < maxTrooperSpacing
			|| (index - startIndex) < maxTrooperSpacing) {
			return;
		}
		int openIndex = GetTraversableIndex (true);
		// With no traversable lane, the slice gets no trooper and lastTrooperIndex stays
		// unchanged.
		if (openIndex == -1) {
			Debug.Log ("no free index");
			return;
		}
		// One trooper in four is a Yeti; the rest are Gunners.
		if (Random.Range(0, 4) == 0) {
			Yeti.Create (this, openIndex);
		} else {
			Gunner.CreateSnow (this, openIndex);
		}
		lastTrooperIndex = index;
	}

}
