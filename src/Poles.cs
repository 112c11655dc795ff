using UnityEngine;

/// <summary>
/// Town row of utility poles beside a road: a pole every third lane, off the carried path.
/// </summary>
public class Poles : Town
{
    public static Slice CreateTown(int index, bool[] previousTraversability)
    {
        Poles poles = PrefabFactory.Instance.CreateSlice("townPoles").GetComponent<Poles>();
        poles.index = index;
        poles.transform.position += Vector3.forward * index;
        poles.Color();
        poles.SetTraversability(previousTraversability);
        for (int x = Random.Range(0, 3); x < poles.walkability.Length; x += 3)
        {
            if (!poles.traversability[x])
            {
                poles.createObstacle(x, 0, 0);
            }
        }
        poles.makeFencing(FencingType.Interior, true, null, LeftBuilding() <= 0, RightBuilding() <= 0);
        poles.makeExterior(true, LeftBuilding() <= 0, RightBuilding() <= 0);
        poles.ComputeTraversability();
        return poles;
    }
}
