/*
 * Factory methods for field slices. Each one instantiates the field prefab, places it at z =
 * index, colors it, builds its exterior, takes the previous slice's traversability and computes
 * its own. CreateFilled also calls makeInterior with a count of 1 or 2 and may place a Raptor.
 * Both set Ride.inField.
 */
using UnityEngine;

public class Field : Slice {
    public static Slice CreateBlank(int index, bool[] previousTraversability) {
        Ride.inField = true;

        var field = PrefabFactory.Instance.CreateSlice("field");
        var fComponent = field.GetComponent<Field>();
        fComponent.index = index;
        fComponent.transform.position += Vector3.forward * index;
        fComponent.Color();
        fComponent.makeExterior(false, true, true, false);
        fComponent.SetTraversability(previousTraversability);
        fComponent.ComputeTraversability();

        return fComponent;
    }

    public static Slice CreateFilled(int index, bool[] previousTraversability, bool useLargeObstacles = false) {
        Ride.inField = true;

        var field = PrefabFactory.Instance.CreateSlice("field");
        var fComponent = field.GetComponent<Field>();
        fComponent.index = index;
        fComponent.transform.position += Vector3.forward * index;
        fComponent.Color();
        fComponent.makeExterior(false, true, true, false);
        fComponent.SetTraversability(previousTraversability);
        fComponent.makeInterior(Random.Range(1, 3), false, true);

        var raptorIndex = fComponent.GetFreeIndex(false);
        // A raptor needs a free index, a 2-in-3 roll and at least minRaptorSpacing slices since
        // the last one. With lastRaptor at 10, index 13 is too close and 14 qualifies; lastRaptor
        // is static, so all fields share it.
        if (raptorIndex != -1 && Random.Range(0, 3) != 0 && index - lastRaptor >= minRaptorSpacing) {
            Raptor.Create(fComponent, raptorIndex);
            lastRaptor = index;
        }

        fComponent.ComputeTraversability();

        return fComponent;
    }

    private const int minRaptorSpacing = 4;
    public static int lastRaptor = 0;
}
