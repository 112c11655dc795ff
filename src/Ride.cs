using UnityEngine;

/// <summary>
/// Represents a ride.
/// </summary>
public class Ride : Slice
{
    /// <summary>
    /// The index span in which the tikis are allowed to be placed.
    /// </summary>
    private static IndexSpan tikiSpan;

    /// <summary>
    /// Flag indicating whether or not this slice is a ride on the field (instead
    /// of on the facility).
    /// </summary>
    public static bool inField = false;

    /// <summary>
    /// Creates a blank ride.
    /// </summary>
    /// <param name="index">The index of the hut.</param>
    /// <param name="previousTraversability">The traversability of the previous slice.</param>
    /// <returns>The ride.</returns>
    public static Slice CreateBlank(int index, bool[] previousTraversability)
    {
        // The prefab depends on the static inField flag, so it must be set before this is called.
        GameObject slice = PrefabFactory.Instance.CreateSlice((inField ? "fieldride" : "ride"));
        Ride ride = slice.GetComponent<Ride>();
        ride.index = index;
        ride.transform.position += Vector3.forward * index;

        ride.Color();

        ride.makeExterior(false, true, true, false);
        ride.SetFullyTraversable();

        return ride;
    }

    /// <summary>
    /// Creates a ride hut.
    /// </summary>
    /// <param name="index">The index of the hut.</param>
    /// <param name="previousTraversability">The traversability of the previous slice.</param>
    /// <param name="master">Flag indicating whether or not the hut is instantiated for purposes of finding de/constructive summary.</param>
    /// <returns>The ride hut.</returns>
    public static Slice CreateHut(int index, bool[] previousTraversability, bool master = false)
    {
        GameObject slice = PrefabFactory.Instance.CreateSlice((inField ? "fieldride" : "ride"));
        Ride ride = slice.GetComponent<Ride>();
        ride.index = index;
        ride.transform.position += Vector3.forward * index;

        ride.Color();

        ride.makeExterior(false, true, true, false);
        ride.SetTraversability(previousTraversability);

        // Determine what's in the hut
        if (master)
            tikiSpan = ride.GetFreeIndexSpan(3);

        // The value is computed even for non-master huts, but it is only read inside the master
        // branch.
        bool active = (UnityEngine.Random.Range(0, 2) == 0);

        // If there's space for a pair of tikis, add a pair of tikis
        if (tikiSpan.startIndex != -1)
        {
            // Activation behavior
            if (master)
            {
                // In the case that we are inactive, or flip a coin when active,
                // add a singleton tiki
                if (!active || UnityEngine.Random.Range(0, 2) == 0)
                {
                    // Flip a coin between left and right tiki
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        ride.createSpecialObstacle(tikiSpan.startIndex, 0, 0, false, false);
                        // After a left tiki the span start moves up one, so the active pairs
                        // placed below begin after it.
                        tikiSpan.startIndex++;
                    }
                    else
                    {
                        ride.createSpecialObstacle(tikiSpan.startIndex + 2, 0, 0, false, false);
                    }
                }

                // If active, create 3 tiki pairs
                if (active)
                {
                    ride.createSpecialObstacle(tikiSpan.startIndex, 1, 0, false, true);
                    ride.createSpecialObstacle(tikiSpan.startIndex, 2, 0, false, true);
                    ride.createSpecialObstacle(tikiSpan.startIndex, 3, 0, false, true);
                }
                else
                {
                    // An inactive master marks the span as unused, so later huts skip both placing
                    // and blocking.
                    tikiSpan.startIndex = -1;
                }
            }

            // Activation behavior
            if (tikiSpan.startIndex != -1)
            {
                // Block walkability
                ride.SetWalkability(tikiSpan.startIndex, false);
                // Only the first two cells of the three-wide span are made unwalkable.
                ride.SetWalkability(tikiSpan.startIndex + 1, false);
            }
        }

        ride.makeInterior(UnityEngine.Random.Range(2, 5), false, true);

        // Traversability is computed again because the walkability and interior changes above
        // alter it.
        ride.ComputeTraversability();
        return ride;
    }
}
