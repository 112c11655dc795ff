using UnityEngine;

/// <summary>
/// Desert rows: sand, rocks, sand worms and sarlacc pits.
/// </summary>
public class Desert : Slice
{
	static int startIndex;

	static Desert Make(string id, int index)
	{
		Desert desert = PrefabFactory.Instance.CreateSlice(id).GetComponent<Desert>();
		desert.index = index;
		desert.transform.position += Vector3.forward * index;
		desert.Color();
		return desert;
	}

	/// <summary>
	/// allBlank leaves out the scenery at the sides too.
	/// </summary>
	public static Slice CreateBlank(int index, bool[] previousTraversability, bool allBlank = false)
	{
		Desert desert = Make("desert", index);
		if (!allBlank)
		{
			desert.makeExterior(false, true, true);
		}
		desert.SetFullyTraversable();
		return desert;
	}

	public static Slice CreateRocks(int index, bool[] previousTraversability)
	{
		Desert desert = Make("desert", index);
		desert.SetTraversability(previousTraversability);
		desert.makeInterior(Random.Range(1, 4), false, true);
		desert.makeExterior(false, true, true);
		desert.ComputeTraversability();
		// A sand gunner one time in five, not on the first rows of the desert.
		int x = desert.GetTraversableIndex(true);
		if (x != -1 && index - startIndex >= 5 && Random.Range(0, 5) == 0)
		{
			Gunner.CreateSand(desert, x);
		}
		return desert;
	}

	public static Slice CreateWorm(int index, bool[] previousTraversability)
	{
		Desert desert = Make("desert", index);
		desert.makeExterior(false, true, true);
		desert.SetFullyTraversable();
		SandWorm.Create(desert);
		return desert;
	}

	public static Slice CreateFirst(int index, bool[] previousTraversability)
	{
		Desert desert = Make("desertFirst", index);
		desert.makeExterior(false, true, true, true);
		for (int i = 1; i <= 10; i++)
		{
			desert.makeFakeExterior(false, true, true, -i);
		}
		desert.SetFullyTraversable();
		startIndex = index;
		return desert;
	}

	public static Slice CreateLast(int index, bool[] previousTraversability)
	{
		Desert desert = Make("desertLast", index);
		desert.makeExterior(false, true, true, true);
		for (int i = 1; i < 10; i++)
		{
			desert.makeFakeInterior(Random.Range(i, 11), false, true, i);
			desert.makeFakeExterior(false, true, true, i);
		}
		desert.SetFullyTraversable();
		return desert;
	}

	/// <summary>
	/// A new pit (special obstacle 0) sits on a free pair of lanes off the path, which stay
	/// walkable but dangerous; allowNew false makes a plain rock row.
	/// </summary>
	public static Slice CreateSarlacc(int index, bool[] previousTraversability, bool allowNew = true)
	{
		Desert desert = Make("desert", index);
		desert.SetTraversability(previousTraversability);
		IndexSpan pit = desert.GetFreeIndexSpan(2);
		if (allowNew && pit.startIndex != -1)
		{
			desert.createSpecialObstacle(pit.startIndex, 0, 0, false, true);
			for (int i = pit.startIndex; i < pit.startIndex + pit.width; i++)
			{
				desert.danger[i] = true;
			}
		}
		desert.makeInterior(Random.Range(0, 3), false, true);
		desert.makeExterior(false, true, true);
		desert.ComputeTraversability();
		return desert;
	}
}
