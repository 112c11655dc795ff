using UnityEngine;

/// <summary>
/// River (or lava flow) row: every lane drowns the player unless a floater carries them.
/// </summary>
public class Water : Liquid
{
	// Consecutive streams flow opposite ways.
	static bool flip;

	public static Slice Create(int index, bool direction, bool[] previousTraversability, bool lava = false)
	{
		Water water = PrefabFactory.Instance.CreateSlice(lava ? "lavaFlow" : "water").GetComponent<Water>();
		water.index = index;
		water.transform.position += Vector3.forward * index;
		flip = !flip;
		water.direction = direction ^ flip;
		water.speed = Random.Range(1f, 2.5f);
		for (int i = 0; i < water.death.Length; i++)
		{
			water.death[i] = true;
		}
		water.Color();
		water.makeExterior(false, true, true);
		// Floaters reach every lane.
		water.SetFullyTraversable();
		return water;
	}
}
