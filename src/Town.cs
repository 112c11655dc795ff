/*
 * Builds the town's slices, each placed at z equal to its index. Every builder instantiates a
 * named prefab, colours it, carries the previous slice's traversability in, places obstacles and
 * then calls ComputeTraversability; all but the entrance and exit also try to add a raptor. Static
 * fields shared by all builders space out car slices, hydrants and raptors by index, and pick the
 * gas station's side. They also let one building span several consecutive slices: SetBuildings
 * sets a count, the first slice spawns the prefab, and every slice counts one down. The entrance
 * and exit clear these building counts for the next town.
 */
using UnityEngine;

public class Town : Slice
{
    /// <summary>
    /// Spacing is measured from the last index, which starts at 0. So slices 0 to 3 never get
    /// hotdogs, and hydrant slices there fall back to cars and barrels.
    /// </summary>
    const int minCarSpacing = 4;
    static int lastCarIndex;
    const int minHydrantSpacing = 4;
    static int lastHydrantIndex;
    const int minZombies = 1;
    const int maxZombies = 2;

    /// <summary>
    /// Remains counts how many more slices the current building covers on that side; Exists records
    /// whether its prefab has already been placed.
    /// </summary>
    static int leftBuildingRemains = 0;
    static bool leftBuildingExists = false;
    static int rightBuildingRemains = 0;
    static bool rightBuildingExists = false;

    /// <summary>
    /// False puts the gas station wall on the low-x columns and its tree on column 9; true mirrors
    /// this. CreateBlank also reads this value, so it and CreateGasStation block matching columns.
    /// </summary>
    static bool stationSide = false;

    static int spacesSinceRaptor;
    const int minSpacesBetweenRaptors = 2;

    /// <summary>
    /// A side only accepts a new count once its previous building has run out; while a building is
    /// still going, the call is ignored for that side. Calling with left 4 when nothing remains
    /// starts a four-slice building on the left.
    /// </summary>
    public static void SetBuildings(int left, int right)
    {
        if (leftBuildingRemains == 0 && left > 0)
        {
            leftBuildingRemains = left;
            leftBuildingExists = false;
        }

        if (rightBuildingRemains == 0 && right > 0)
        {
            rightBuildingRemains = right;
            rightBuildingExists = false;
        }
    }

    public static int LeftBuilding()
    {
        return leftBuildingRemains;
    }

    public static int RightBuilding()
    {
        return rightBuildingRemains;
    }

    /// <summary>
    /// The first slice of a building spawns the prefab, sized by the full remaining count; later
    /// slices only decrement. With 4 remaining, that slice places the large building, and the next
    /// three slices bring the count to 0.
    /// </summary>
    private void makeBuildings()
    {
        if (leftBuildingRemains > 0)
        {
            if (!leftBuildingExists)
            {
                createBuilding(false, leftBuildingRemains);
                leftBuildingExists = true;
            }
            
            leftBuildingRemains--;
        }

        if (rightBuildingRemains > 0)
        {
            if (!rightBuildingExists)
            {
                createBuilding(true, rightBuildingRemains);
                rightBuildingExists = true;
            }

            rightBuildingRemains--;
        }
    }

    private void createBuilding(bool side, int size)
    {
        // Only sizes 2 and 4 place a prefab; any other count is still counted down by
        // makeBuildings. Left prefabs sit at x -1 and right ones at x walkability.Length, just
        // outside the slice's columns.
        switch (size)
        {
            case 2:
                if (!side)
                {
                    // Small buildings pick one of two prefab ids for each side at random; large
                    // buildings use a single id per side.
                    GameObject left = PrefabFactory.Instance.CreateBuilding(Random.Range(0, 2) == 0 ? 0 : 4);
                    left.transform.position += new Vector3(-1, SurfaceHeight(), index);
                    left.transform.parent = transform;
                }
                else
                {
                    GameObject right = PrefabFactory.Instance.CreateBuilding(Random.Range(0, 2) == 0 ? 1 : 5);
                    right.transform.position += new Vector3(walkability.Length, SurfaceHeight(), index);
                    right.transform.parent = transform;
                }
                break;
            case 4:
                if (!side)
                {
                    GameObject leftLarge = PrefabFactory.Instance.CreateBuilding(2);
                    leftLarge.transform.position += new Vector3(-1, SurfaceHeight(), index);
                    leftLarge.transform.parent = transform;
                }
                else
                {
                    GameObject rightLarge = PrefabFactory.Instance.CreateBuilding(3);
                    rightLarge.transform.position += new Vector3(walkability.Length, SurfaceHeight(), index);
                    rightLarge.transform.parent = transform;
                }
                break;
        }
    }

    public static Town CreateCarsAndBarrels(int index, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice("townCarsAndBarrels");
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;
        town.Color();
        town.SetTraversability(previousTraversability);

        // A car slice needs at least 4 index steps since the last one, and then gets 0 or 1
        // interior obstacle instead of 1 or 2, because Random.Range with ints excludes its upper
        // bound. lastCarIndex moves on even if makeHotdogs places nothing.
        if (Mathf.Abs(index - lastCarIndex) >= minCarSpacing)
        {
            town.makeHotdogs();
            town.makeInterior(Random.Range(0, 2), false, false);
            
            lastCarIndex = index;
        }
        else
        {
            town.makeInterior(Random.Range(1, 3), false, false);
        }

        // Each side's flag is true only when no building covers that side. This runs before
        // makeBuildings decrements, so the last slice of a building (count 1) still passes false.
        town.makeFencing(FencingType.Interior, true, null, leftBuildingRemains <= 0, rightBuildingRemains <= 0);
        town.makeExterior(true, leftBuildingRemains <= 0, rightBuildingRemains <= 0, false);
        town.makeBuildings();
        town.ComputeTraversability();

        town.TryCreateRaptors();

        return town;
    }

    private void makeHotdogs()
    {
        bool side = Random.Range(0, 2) == 0;
        // The upper bound Length - 1 is exclusive, so index + 1 is always a valid column. The
        // obstacle takes two columns and is skipped when either of them is traversable.
        int index = Random.Range(0, walkability.Length - 1);
        if (traversability[index] || traversability[index + 1])
            return;
        // side chooses both a one-column shift and the third argument, 2 or 0.
        createSpecialObstacle(index + (side ? 1 : 0), 0, side ? 2 : 0);
        walkability[index] = false;
        walkability[index + 1] = false;
    }

    public static Slice CreateHydrant(int index, bool[] previousTraversability)
    {
        // When it is too near the last hydrant, the slice becomes a cars-and-barrels slice
        // instead, and lastHydrantIndex is not updated.
        if (Mathf.Abs(index - lastHydrantIndex) < minHydrantSpacing)
        {
            return CreateCarsAndBarrels(index, previousTraversability);
        }

        GameObject obj = PrefabFactory.Instance.CreateSlice("townHydrant");
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;
        town.Color();
        town.SetTraversability(previousTraversability);
        
        if (index != 0)
            town.makeInterior(Random.Range(1, 3), false, false);
        town.makeFencing(FencingType.Interior, true, null, leftBuildingRemains <= 0, rightBuildingRemains <= 0);
        town.makeExterior(true, leftBuildingRemains <= 0, rightBuildingRemains <= 0, false);
        town.makeBuildings();
        lastHydrantIndex = index;
        town.ComputeTraversability();

        town.TryCreateRaptors();

        return town;
    }

    public static Slice CreateStreetLights(int index, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice("townStreetLights");
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;
        town.Color();
        town.SetTraversability(previousTraversability);
        // r is 1 or 2, so lights go on columns 1, 4 and 7 or on 2, 5 and 8, each skipped where
        // that column is traversable.
        int r = Random.Range(1, 3);
        if (!town.traversability[r])
            town.createObstacle(r);
        if (!town.traversability[r+3])
            town.createObstacle(r + 3);
        if (!town.traversability[r + 6])
            town.createObstacle(r + 6);
        town.makeFencing(FencingType.Interior, true, null, leftBuildingRemains <= 0, rightBuildingRemains <= 0);
        town.makeExterior(true, leftBuildingRemains <= 0, rightBuildingRemains <= 0, false);
        town.makeBuildings();
        town.ComputeTraversability();

        town.TryCreateRaptors();

        return town;
    }

    /// <summary>
    /// Unlike the other builders, this fences and walls both sides regardless of buildings and adds
    /// no raptor.
    /// </summary>
    public static Town CreateEntrance(int index, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice("townEntrance");
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;
        town.Color();
        town.SetTraversability(previousTraversability);
        
        if (index != 0)
            town.makeInterior(1, false, false);
        town.makeFencing(FencingType.Interior, true, null, true, true);
        town.makeExterior(true, true, true, false);
        
        // The entrance and exit use the same prefab and differ only in the second argument here: 0
        // for the entrance and 1 for the exit.
        town.createSpecialObstacle(0, 0, 0, false, true);
        town.ComputeTraversability();

        //reset count for next town
        leftBuildingRemains = 0;
        rightBuildingRemains = 0;
        leftBuildingExists = false;
        rightBuildingExists = false;

        return town;
    }

    public static Town CreateExit(int index, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice("townEntrance");
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;
        town.Color();
        town.SetTraversability(previousTraversability);
        
        if (index != 0)
            town.makeInterior(1, false, false);
        town.makeFencing(FencingType.Interior, true, null, true, true);
        town.makeExterior(true, true, true, false);
        
        town.createSpecialObstacle(0, 1, 0, false, true);
        town.ComputeTraversability();

        //reset count for next town
        leftBuildingRemains = 0;
        rightBuildingRemains = 0;
        leftBuildingExists = false;
        rightBuildingExists = false;

        return town;
    }

    /// <summary>
    /// Ignores previousTraversability and ends fully traversable. With station set, the blocked
    /// walkability column is 9 when stationSide is false and 0 when it is true, the same column
    /// where CreateGasStation puts its tree.
    /// </summary>
    public static Town CreateBlank(int index, bool station, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice("townBlank");
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;
        town.Color();
        if (station)
        {
            if (!stationSide)
                town.walkability[9] = false;
            else
                town.walkability[0] = false;
        }
        town.SetFullyTraversable();

        town.TryCreateRaptors();

        return town;
    }

    public static void PickGasStationSide()
    {
        // This must run before the station's blank slices and CreateGasStation, since both read
        // stationSide.
        stationSide = Random.Range(0, 2) == 0;
    }

    public static Town CreateGasStation(int index, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice("townGasStation");
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;
        town.Color();

        //station walls
        //trees on opposite side of station wall
        bool leftSide = stationSide;
        // The wall covers 1 or 2 columns. With width 2 and stationSide false, columns 0 and 1 are
        // blocked, the station sits at x 2 and the flame emitter at x 1, emitting with 3. With
        // width 2 and stationSide true, columns 8 and 9 are blocked, the station and emitter sit
        // at x 8, and it emits with -3. These positions assume at least 10 columns.
        int stationWallX = Random.Range(1, 3);
        if (!leftSide)
        {
            GameObject station = PrefabFactory.Instance.CreateGasStation(0);
            station.transform.position += new Vector3(stationWallX, town.SurfaceHeight(), index);
            station.transform.parent = town.transform;

            for (int i = 0; i < stationWallX; i++)
            {
                town.walkability[i] = false;
            }
            
            GameObject tree = PrefabFactory.Instance.CreateGasStation(3);
            tree.transform.position += new Vector3(9, town.SurfaceHeight(), index);
            tree.transform.parent = town.transform;

            town.walkability[9] = false;

            GameObject flameEmitter = PrefabFactory.Instance.CreateFlameEmitter();
            flameEmitter.transform.position += new Vector3((-1 + stationWallX), town.SurfaceHeight(), index);
            flameEmitter.transform.parent = town.transform;
            FlameEmitter fe = flameEmitter.GetComponent<FlameEmitter>();
            fe.StartEmitting(3);
        }
        else
        {
            GameObject station = PrefabFactory.Instance.CreateGasStation(1);
            station.transform.position += new Vector3(10-stationWallX, town.SurfaceHeight(), index);
            station.transform.parent = town.transform;

            for (int i = 10-stationWallX; i < 10; i++)
            {
                town.walkability[i] = false;
            }
            
            GameObject tree = PrefabFactory.Instance.CreateGasStation(4);
            tree.transform.position += new Vector3(0, town.SurfaceHeight(), index);
            tree.transform.parent = town.transform;

            town.walkability[0] = false;

            GameObject flameEmitter = PrefabFactory.Instance.CreateFlameEmitter();
            flameEmitter.transform.position += new Vector3((10 - stationWallX), town.SurfaceHeight(), index);
            flameEmitter.transform.parent = town.transform;

            FlameEmitter fe = flameEmitter.GetComponent<FlameEmitter>();
            fe.StartEmitting(-3);
        }
        
        //pumps
        int pumpIndex = 4;
        GameObject pump = PrefabFactory.Instance.CreateGasStation(2);
        pump.transform.position += new Vector3(pumpIndex, town.SurfaceHeight(), index);
        pump.transform.parent = town.transform;
        
        //make pump space not available
        town.walkability[pumpIndex] = false;
        town.walkability[pumpIndex + 1] = false;
        town.SetTraversability(previousTraversability);
        town.ComputeTraversability();

        town.TryCreateRaptors();

        return town;
    }

	/// <summary>
	/// The counter is shared across all town slices and increments first, so after a raptor the
	/// next slice is skipped and the one after it has a 1 in 2 chance. A raptor is the Indo kind 1
	/// time in 4. When GetFreeIndex returns a negative index, the counter is not reset, so the next
	/// slice tries again.
	/// </summary>
	private void TryCreateRaptors()
    {
        spacesSinceRaptor++;
        if (spacesSinceRaptor >= minSpacesBetweenRaptors)
        {
            if (Random.Range(0, 2) == 0)
            {
                int raptorIndex = GetFreeIndex(true);
                if (raptorIndex >= 0)
                {
                    if (Random.Range(0, 4) == 0)
                        Raptor.CreateIndo(this, raptorIndex);
                    else
                        Raptor.Create(this, raptorIndex);
                    spacesSinceRaptor = 0;
                }
            }
        }
    }
}
