/*
 * Builds jungle level slices through static factory methods. Static counters persist from one call
 * to the next and space out roads, poison plants and creatures across consecutive slices, so
 * results depend on calling order. CreateStart sets the rainy flag, which CreatePlants later reads
 * to choose mud or dust roads and to weight the creature choice. Each factory creates the "jungle"
 * prefab, offsets it by its index along forward, colours it, adds the exterior and sets
 * traversability.
 */
using UnityEngine;

public class Jungle : Slice
{
    public static bool rainy_preCreate;
    public static bool rainy;

    /// <summary>
    /// Counts plant slices since the last poison plant; another plant needs at least
    /// minPoisonPlantSpacing of them.
    /// </summary>
    private static int spacesSincePoisonPlant;
    private const int minPoisonPlantSpacing = 2;
    
    private static int spacesSinceRoad;
    private const int minRoadSpacing = 6;
    private const float roadProbability = 0.15f;

    private static int spacesSinceDino;
    private const int minDinoSpacing = 2;

    /// <summary>
    /// Stores the last flower type placed. The value -1 means none yet, so all three types start
    /// with equal weight.
    /// </summary>
    private static int lastFlowerType = -1;

    public static Slice CreateBlank(int index, bool[] previousTraversability)
    {
        GameObject go = PrefabFactory.Instance.CreateSlice("jungle");
        Jungle slice = go.GetComponent<Jungle>();
        slice.index = index;
        // Slices are laid one unit apart along z, so the index is also the world offset.
        slice.transform.position += Vector3.forward * index;
        slice.Color();
        slice.makeExterior(false, true, true);
        slice.SetFullyTraversable();
        return slice;
    }

    public static Slice CreateStart(int index, bool[] previousTraversability, bool rain)
    {
        Ride.inField = false;
        GameObject go = PrefabFactory.Instance.CreateSlice("jungle");
        Jungle slice = go.GetComponent<Jungle>();
        slice.index = index;
        slice.transform.position += Vector3.forward * index;
        slice.Color();
        slice.makeExterior(false, true, true);
        if (rain)
        {
            // A rainy start places an extra special obstacle in column 0. It also sets rainy,
            // which later CreatePlants calls read.
            slice.createSpecialObstacle(0, 1, 0, false);
            rainy = true;
        }
        else
        {
            rainy = false;
        }
        slice.SetFullyTraversable();
        return slice;
    }

    public static Slice CreateEnd(int index, bool[] previousTraversability)
    {
        GameObject go = PrefabFactory.Instance.CreateSlice("jungle");
        Jungle slice = go.GetComponent<Jungle>();
        slice.index = index;
        slice.transform.position += Vector3.forward * index;
        slice.Color();
        slice.makeExterior(false, true, true);
        slice.createSpecialObstacle(0, 2, 0, false);
        slice.SetFullyTraversable();
        return slice;
    }

    public static Slice CreatePlants(int index, bool[] previousTraversability)
    {
        // A road needs at least 6 slices since the previous road, then passes a 15% roll.
        // Returning a road resets the road counter but leaves the plant and creature counters
        // unchanged.
        if (spacesSinceRoad >= minRoadSpacing && Random.Range(0f, 1f) < roadProbability)
        {
            spacesSinceRoad = 0;
            if (rainy)
            {
                return Road.CreateMudRoad(index, previousTraversability);
            }
            else
            {
                return Road.CreateDustRoad(index, previousTraversability);
            }
        }

        spacesSinceRoad++;

        GameObject go = PrefabFactory.Instance.CreateSlice("jungle");
        Jungle slice = go.GetComponent<Jungle>();
        // Starts from the previous slice's traversability. ComputeTraversability recomputes it at
        // the end, after obstacles and creatures are placed.
        slice.SetTraversability(previousTraversability);
        slice.index = index;
        slice.transform.position += Vector3.forward * index;
        slice.Color();
        slice.makeExterior(false, true, true);
        slice.makeInterior(Random.Range(0, 4), false);
        // A result of -1 means there is no free column, which blocks both the flower and the
        // creature.
        int flowerIndex = slice.GetFreeIndex(false);
        if (spacesSincePoisonPlant >= minPoisonPlantSpacing && flowerIndex != -1)
        {
            // The type placed last gets weight 1 and the others get weight 4. If the last type was
            // 0, the chances are 1/9, 4/9 and 4/9.
            switch (Probability.GetWeightedChoice<int>(new int[] { 0, 1, 2 }, new int[] { (lastFlowerType == 0) ? 1 : 4, (lastFlowerType == 1) ? 1 : 4, (lastFlowerType == 2) ? 1 : 4 }))
            {
                case 0:
                    slice.createSpecialObstacle(flowerIndex, 0, Random.Range(0, 4), false);
                    lastFlowerType = 0;
                    break;
                case 1:
                    // The orientation argument is 2 when the column lies past the middle and 0
                    // otherwise. With 10 columns, column 6 (greater than 5) gets 2.
                    slice.createSpecialObstacle(flowerIndex, 3, (flowerIndex > slice.walkability.Length / 2) ? 2 : 0, false, false);
                    lastFlowerType = 1;
                    break;
                default:
                    slice.createSpecialObstacle(flowerIndex, 4, 0, false, false);
                    lastFlowerType = 2;
                    break;
            }
            spacesSincePoisonPlant = 0;
            // A poison-plant slice also counts as a gap for the creature spacing.
            spacesSinceDino++;
        }
        else
        {
            // Creatures need a gap of 4 slices before index 50 and 2 slices after it.
            int minSpacing = (index < 50) ? 4 : 2;
            if (spacesSinceDino >= minSpacing && flowerIndex != -1)
            {
                // In rain this branch always runs; otherwise it runs 1 time in 3, and the rest of
                // the time a Raptor is placed. When the current character is a dilophosaurus or a
                // raptor, a Gunner replaces the Dilophosaurus.
                if (rainy || UnityEngine.Random.Range(0, 3) == 0)
                {
                    switch ((CharacterType)GameData.curCharacter)
                    {
                        case CharacterType.DILOPHASAURUS:
                        case CharacterType.RAPTOR:
                            Gunner.Create(slice, flowerIndex);
                            break;
                        default:
                            Dilophosaurus.Create(slice, flowerIndex);
                            break;
                    }
                }
                else
                {
                    Raptor.Create(slice, flowerIndex);
                }
                spacesSinceDino = 0;
            }
            else
            {
                spacesSinceDino++;
            }
            spacesSincePoisonPlant++;
        }
        slice.ComputeTraversability();
        return slice;
    }
}
