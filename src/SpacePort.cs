/*
 * Builds the space-port slices. All four factories spawn a different prefab but set it up the same
 * way: they move it forward by index, color it and mark every lane traversable. They then make the
 * two edge lanes unwalkable before ComputeTraversability runs. None of them uses
 * previousTraversability.
 */
using UnityEngine;

public class SpacePort : Slice
{

   
    public static Slice CreateBlank(int index, bool[] previousTraversability)
    {
		GameObject go = PrefabFactory.Instance.CreateSlice("spacePort");
		SpacePort spacePort = go.GetComponent<SpacePort>();
		spacePort.index = index;
		spacePort.transform.position += Vector3.forward*index;
		spacePort.Color();
		spacePort.SetFullyTraversable();
		// The edge lanes are set between SetFullyTraversable and ComputeTraversability, so the
		// computation sees them as unwalkable.
		spacePort.walkability[0] = false;
		spacePort.walkability[spacePort.walkability.Length - 1] = false;
		spacePort.ComputeTraversability();
		return spacePort;
    }

    public static Slice CreatePenultimate(int index, bool[] previousTraversability)
    {
		// Differs from CreateBlank only in the prefab name.
		GameObject go = PrefabFactory.Instance.CreateSlice("spacePortPenultimate");
		SpacePort spacePort = go.GetComponent<SpacePort>();
		spacePort.index = index;
		spacePort.transform.position += Vector3.forward*index;
		spacePort.Color();
		spacePort.SetFullyTraversable();
		spacePort.walkability[0] = false;
		spacePort.walkability[spacePort.walkability.Length - 1] = false;
		spacePort.ComputeTraversability();
		return spacePort;
    }

    public static Slice CreateUltimate(int index, bool[] previousTraversability)
    {
		// Again, only the prefab name differs.
		GameObject go = PrefabFactory.Instance.CreateSlice("spacePortUltimate");
		SpacePort spacePort = go.GetComponent<SpacePort>();
		spacePort.index = index;
		spacePort.transform.position += Vector3.forward*index;
		spacePort.Color();
		spacePort.SetFullyTraversable();
		spacePort.walkability[0] = false;
		spacePort.walkability[spacePort.walkability.Length - 1] = false;
		spacePort.ComputeTraversability();
		return spacePort;
    }

    public static Slice CreateFirst(int index, bool[] previousTraversability)
    {
		// The start prefab gets the same edge-lane setup as every other space-port slice.
		GameObject go = PrefabFactory.Instance.CreateSlice("spacePortStart");
		SpacePort spacePort = go.GetComponent<SpacePort>();
		spacePort.index = index;
		spacePort.transform.position += Vector3.forward*index;
		spacePort.Color();
		spacePort.SetFullyTraversable();
		spacePort.walkability[0] = false;
		spacePort.walkability[spacePort.walkability.Length - 1] = false;
		spacePort.ComputeTraversability();
		return spacePort;
    }

}
