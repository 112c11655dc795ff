/*
 * Walkway tracks a column and the number of slices left before it bends. Lava builds lava level
 * slices through static factories that share static state. The walkways list is also read and
 * rewritten by LavaPlatforms. startIndex, set by CreateFirst, keeps enemies out of the first five
 * slices, and spacesSinceRobots spaces out robot slices. StartWalkways seeds the walkways if none
 * exist, and EndWalkways clears them so the next section seeds new ones. CreateChasm cuts a random
 * span of danger columns and resizes the ground pieces around it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Walkway
{
	public int index;
	public int bend;

	/// <summary>
	/// Counts slices walked. Progress returns true exactly once, on the call where the count
	/// reaches bend, and false on every other call.
	/// </summary>
	public int progress;

	public Walkway(int ind, int bend)
	{
		this.index = ind;
		this.bend = bend;

		this.progress = 0;
	}

	public bool Progress()
	{
		progress++;
		if(progress == bend)
		{
			return true;
		}
		return false;
	}
}

public class Lava : Slice
{
    private const int minRocks = 3;
    private const int maxRocks = 7;

    public static int spacesSinceRobots = 0;

	/// <summary>
	/// Index of the lavaFirst slice. Enemy helpers skip slices fewer than 5 past it, and the value
	/// is 0 until CreateFirst runs.
	/// </summary>
	private static int startIndex;

	/// <summary>
	/// Shared with LavaPlatforms.CreateWalkways and created lazily by whichever factory runs first.
	/// </summary>
	public static List<Walkway> walkways = null;

    public static Slice StartWalkways(int index, bool[] previousTraversability, bool noPipes = false)
    {
		if (walkways == null)
		{
			walkways = new List<Walkway>();
		}

		GameObject go = PrefabFactory.Instance.CreateSlice("lavaBorderStart");
        Lava slice = go.GetComponent<Lava>();

		if (walkways.Count == 0)
		{
			// The integer Random.Range excludes its maximum, so this count is always 2. Columns
			// are drawn from [1, Length-2] and bends from 3 to 5; two walkways may land on the
			// same column.
			int walkwayCount = UnityEngine.Random.Range(2, 3);
			for (int i = 0; i < walkwayCount; i++)
			{
				int random = UnityEngine.Random.Range(1, slice.walkability.Length - 1);
				int bend = UnityEngine.Random.Range(3, 6);
				walkways.Add(new Walkway(random, bend));
			}
		}

        slice.index = index;
        slice.transform.position += Vector3.forward * index;

		// The array starts all true, and each walkway column is set to false. Columns left true
		// get special obstacle 0. Walkway columns get variant 1 unless noPipes is set. Every
		// column ends up walkable and traversable either way.
		bool[] isWalkway = new bool[slice.walkability.Length];
		for (int i = 0; i < isWalkway.Length; i++)
			isWalkway[i] = true;
		foreach (Walkway walkway in walkways)
			isWalkway[walkway.index] = false;

		for (int i = 0; i < slice.walkability.Length; i++) 
        {
			if (isWalkway[i] || noPipes)
			{
				slice.createSpecialObstacle(i, 0, 0);
				slice.SetWalkability(i, true);
				slice.traversability[i] = true;

			}
			else 
			{
				slice.createSpecialObstacle(i, 1, 0);
				slice.SetWalkability(i, true);
				slice.traversability[i] = true;
			}
		}

        slice.makeFencing(FencingType.Interior);
        slice.Color();
        slice.makeExterior(false, true, true);
        slice.ComputeTraversability();
        // Resets robot spacing at the start of a walkway section.
        Lava.spacesSinceRobots = 0;
        return slice;
    }

    public static Slice EndWalkways(int index, bool[] previousTraversability, bool noPipes = false)
    {
		if (walkways == null)
		{
			walkways = new List<Walkway>();
		}

		// Mirrors StartWalkways with the end prefab. It places pieces at the columns LavaPlatforms
		// last moved the walkways to, then clears the list so the next section seeds new ones.
		GameObject go = PrefabFactory.Instance.CreateSlice("lavaBorderEnd");
        Lava slice = go.GetComponent<Lava>();
        slice.index = index;
        slice.transform.position += Vector3.forward * index;

		bool[] isWalkway = new bool[slice.walkability.Length];
		for (int i = 0; i < isWalkway.Length; i++)
			isWalkway[i] = true;
		foreach (Walkway walkway in walkways)
			isWalkway[walkway.index] = false;

		for (int i = 0; i < slice.walkability.Length; i++) 
        {
			if (isWalkway[i] || noPipes)
			{
				slice.createSpecialObstacle(i, 0, 0);
				slice.SetWalkability(i, true);
				slice.traversability[i] = true;

			}
			else 
			{
				slice.createSpecialObstacle(i, 1, 0);
				slice.SetWalkability(i, true);
				slice.traversability[i] = true;
			}
		}

        slice.makeFencing(FencingType.Interior);
        slice.Color();
        slice.makeExterior(false, true, true);
        slice.ComputeTraversability();
		walkways.Clear();
        return slice;
    }

    public static Slice CreateBlank(int index, bool[] previousTraversability)
    {
		GameObject go = PrefabFactory.Instance.CreateSlice("lava");
        Lava slice = go.GetComponent<Lava>();
        slice.index = index;
        slice.transform.position += Vector3.forward * index;
        slice.Color();
        slice.SetFullyTraversable();
        slice.makeExterior(false, true, true);
        // Runs after SetFullyTraversable, so the enemy helper can pick from a fully traversable
        // row.
        slice.AddDino();
        slice.ComputeTraversability();
        return slice;
    }

    public static Slice CreateFirst(int index, bool[] previousTraversability)
    {
        GameObject go = PrefabFactory.Instance.CreateSlice("lavaFirst");
        Lava slice = go.GetComponent<Lava>();
        slice.index = index;
        slice.transform.position += Vector3.forward * index;
        slice.Color();
        slice.SetFullyTraversable();
        slice.makeExterior(false, true, true, true);
        // Adds fake exteriors at offsets -1 through -10 from this slice.
        for (int i = 1; i < 11; i++)
        {
            slice.makeFakeExterior(false, true, true, -i);
        }
        slice.createSpecialObstacle(0, 0, 0);
        slice.ComputeTraversability();
		// Later enemy placement measures from this index.
		startIndex = index;
        return slice;
    }

    public static Slice CreateLast(int index, bool[] previousTraversability)
    {
        GameObject go = PrefabFactory.Instance.CreateSlice("lavaLast");
        Lava slice = go.GetComponent<Lava>();
        slice.index = index;
        slice.transform.position += Vector3.forward * index;
        slice.Color();
        slice.SetFullyTraversable();
        slice.makeExterior(false, true, true);
        for (int i = 1; i < 10; i++)
        {
            // Offsets 1 through 9 each get a fake interior. Its first argument is drawn from i up
            // to 10, so the minimum rises with the offset; at i = 9 it is 9 or 10.
            slice.makeFakeInterior(UnityEngine.Random.Range(i, 11), false, false, i);
            slice.makeFakeExterior(false, true, true, i);
        }
        slice.createSpecialObstacle(0, 0, 0);
        slice.ComputeTraversability();
        return slice;
    }

    public static Slice CreateChasm(int index, bool[] previousTraversability)
    {
        GameObject go = PrefabFactory.Instance.CreateSlice("lavaChasm");
        Lava slice = go.GetComponent<Lava>();
        slice.index = index;
        slice.transform.position += Vector3.forward * index;
        slice.Color();
        slice.SetTraversability(previousTraversability);

        // -1 if not present
        IndexSpan indexSpan;
        bool isDangerIsland = false;
        // Two thirds of chasm slices get a gap span of width 1 to 3. Otherwise startIndex = -1 and
        // width = 0 mark that there is no gap.
        if (UnityEngine.Random.Range(0, 3) != 0)
        {
            if (isDangerIsland)
            {
                indexSpan = slice.GetTraversableIndexSpan(UnityEngine.Random.Range(1, 4));
                if (indexSpan.startIndex < 6)
                {
                    indexSpan.width = UnityEngine.Random.Range(2, 4);
                }
            }
            else
            {
                indexSpan = slice.GetPartiallyTraversableIndexSpan(UnityEngine.Random.Range(1, 4));
            }
        }
        else
        {
            indexSpan.width = 0;
            indexSpan.startIndex = -1;
        }

        Vector3 newObjectScale;
        // There are three layouts: the span touches the left edge, touches the right edge, or sits
        // in the middle. For a left-edge span with 10 columns and width 3, piece 0 is scaled to
        // 0.7 in x and moves right by 1.5. The second piece is destroyed because one piece covers
        // the rest.
        if (indexSpan.startIndex == 0)
        {
            newObjectScale = slice.alternateMaterialParts[0].localScale;
            newObjectScale.Scale(new Vector3((float)(slice.walkability.Length - indexSpan.width) / slice.walkability.Length, 1f, 1f));
            slice.alternateMaterialParts[0].localScale = newObjectScale;
            slice.alternateMaterialParts[0].position += Vector3.left * indexSpan.width * 0.5f + Vector3.right * indexSpan.width;
            // Span columns are made unwalkable and flagged as danger. Walkability is restored
            // after makeInterior runs, but the danger flag stays set.
            for (int j = indexSpan.startIndex; j < indexSpan.startIndex + indexSpan.width; j++)
            {
                slice.walkability[j] = false;
                slice.danger[j] = true;
            }
            if (isDangerIsland)
            {
                for (int j = 0; j < 10; j++)
                {
                    if (j < indexSpan.startIndex || j >= indexSpan.startIndex + indexSpan.width)
                    {
                        slice.traversability[j] = false;
                    }
                }
                slice.makeInterior(10, false, true);
            }
            else
            {
                slice.makeInterior(UnityEngine.Random.Range(3, 8), false, true);
            }
            for (int j = indexSpan.startIndex; j < indexSpan.startIndex + indexSpan.width; j++)
            {
                slice.walkability[j] = true;
            }
            slice.ComputeTraversability();
            UnityEngine.Object.Destroy(slice.alternateMaterialParts[1].gameObject);
        }
        else if (indexSpan.startIndex + indexSpan.width == slice.walkability.Length)
        {
            newObjectScale = slice.alternateMaterialParts[0].localScale;
            newObjectScale.Scale(new Vector3((float)(slice.walkability.Length - indexSpan.width) / slice.walkability.Length, 1f, 1f));
            slice.alternateMaterialParts[0].localScale = newObjectScale;
            // A right-edge span shifts piece 0 left by half the width; width 2 shifts it by 1.
            slice.alternateMaterialParts[0].position += Vector3.left * indexSpan.width * 0.5f;
            for (int j = indexSpan.startIndex; j < indexSpan.startIndex + indexSpan.width; j++)
            {
                slice.walkability[j] = false;
                slice.danger[j] = true;
            }
            if (isDangerIsland)
            {
                for (int j = 0; j < 10; j++)
                {
                    if (j < indexSpan.startIndex || j >= indexSpan.startIndex + indexSpan.width)
                    {
                        slice.traversability[j] = false;
                    }
                }
                slice.makeInterior(10, false, true);
            }
            else
            {
                slice.makeInterior(UnityEngine.Random.Range(3, 8), false, true);
            }
            for (int j = indexSpan.startIndex; j < indexSpan.startIndex + indexSpan.width; j++)
            {
                slice.walkability[j] = true;
            }
            slice.ComputeTraversability();
            UnityEngine.Object.Destroy(slice.alternateMaterialParts[1].gameObject);
        }
        else if (indexSpan.startIndex != -1 && indexSpan.width != 0)
        {
            // A middle span keeps both pieces. With 10 columns, start 3 and width 2, piece 0 is
            // scaled to 0.3 and moves left 3.5. Piece 1 is scaled to 0.5 and moves right 2.5 (left
            // 2.5, right 5).
            newObjectScale = slice.alternateMaterialParts[0].localScale;
            newObjectScale.Scale(new Vector3((float)indexSpan.startIndex / slice.walkability.Length, 1f, 1f));
            slice.alternateMaterialParts[0].localScale = newObjectScale;
            slice.alternateMaterialParts[0].position += Vector3.left * (slice.walkability.Length - indexSpan.startIndex) * 0.5f;
            newObjectScale = slice.alternateMaterialParts[1].localScale;
            newObjectScale.Scale(new Vector3((float)(slice.walkability.Length - (indexSpan.startIndex + indexSpan.width)) / slice.walkability.Length, 1f, 1f));
            slice.alternateMaterialParts[1].localScale = newObjectScale;
            slice.alternateMaterialParts[1].position += Vector3.left * (indexSpan.startIndex + indexSpan.width) * 0.5f + Vector3.right * (indexSpan.startIndex + indexSpan.width);
            for (int j = indexSpan.startIndex; j < indexSpan.startIndex + indexSpan.width; j++)
            {
                slice.walkability[j] = false;
                slice.danger[j] = true;
            }
            if (isDangerIsland)
            {
                for (int j = 0; j < 10; j++)
                {
                    if (j < indexSpan.startIndex || j >= indexSpan.startIndex + indexSpan.width)
                    {
                        slice.traversability[j] = false;
                    }
                }
                slice.makeInterior(10, false, true);
            }
            else
            {
                slice.makeInterior(UnityEngine.Random.Range(3, 8), false, true);
            }
            for (int j = indexSpan.startIndex; j < indexSpan.startIndex + indexSpan.width; j++)
            {
                slice.walkability[j] = true;
            }
            slice.ComputeTraversability();
        }
        else
        {
            // With no gap, the slice only gets an interior.
            slice.makeInterior(UnityEngine.Random.Range(3, 8), false, true);
            slice.ComputeTraversability();

        }



        GameObject go2 = null;
        Colorable c = null;
        // ahead chooses which end of the span gets the crossing object and is passed through to
        // createSpecialObstacle. mirror flips that object's z scale. Widths 1, 2 and 3 map to
        // special obstacle variants 0, 1 and 2.
        bool ahead = UnityEngine.Random.Range(0, 2) == 0;
        bool mirror = UnityEngine.Random.Range(0, 2) == 0;
        if (indexSpan.startIndex != -1)
        {
            switch (indexSpan.width)
            {
                case 1:
                    go2 = slice.createSpecialObstacle(ahead ? indexSpan.startIndex + indexSpan.width - 1 : indexSpan.startIndex, 0, 0, ahead);
                    c = go2.GetComponent<Colorable>();
                    break;
                case 2:
                    go2 = slice.createSpecialObstacle(ahead ? indexSpan.startIndex + indexSpan.width - 1 : indexSpan.startIndex, 1, 0, ahead);
                    c = go2.GetComponent<Colorable>();
                    break;
                case 3:
                    go2 = slice.createSpecialObstacle(ahead ? indexSpan.startIndex + indexSpan.width - 1 : indexSpan.startIndex, 2, 0, ahead);
                    c = go2.GetComponent<Colorable>();
                    break;
            }
        }
        if (mirror && go2 != null)
        {
            go2.transform.localScale = new Vector3(go2.transform.localScale.x, go2.transform.localScale.y, -go2.transform.localScale.z);
        }
        // Colours the crossing object with the first ground piece's material so the two match.
        if (c != null && slice.alternateMaterialParts.Length > 0)
        {
            c.Color(slice.alternateMaterialParts[0].GetComponent<Renderer>().material);
        }
        slice.AddDino();
        slice.makeExterior(false, true, true, true);
        return slice;
    }

    private void AddTrooper()
    {
        // Places an enemy 1 time in 3, and only once the slice is at least 5 past startIndex.
        if (UnityEngine.Random.Range(0, 3) != 0 || index - startIndex < 5)
        {
            return;
        }
        int freeIndex = GetTraversableIndex(true);
        if (freeIndex == -1)
        {
            Debug.Log("no free index");
            return;
        }
        Debug.Log("gunner");
        // One time in 4 it places a Gunner; otherwise it places a red Melee.
        if (UnityEngine.Random.Range(0, 4) == 0)
        {
            Gunner.Create(this, freeIndex);
        }
        else
        {
            Melee.CreateRed(this, freeIndex);
        }
    }

    private void AddDino()
    {
        // Places a Raptor 1 time in 5, under the same five-slice rule as AddTrooper.
        if (UnityEngine.Random.Range(0, 5) != 0 || index - startIndex < 5)
        {
            return;
        }
        int freeIndex = GetTraversableIndex(true);
        if (freeIndex == -1)
        {
            Debug.Log("no free index");
            return;
        }

        Raptor.Create(this, freeIndex);
    }
}
