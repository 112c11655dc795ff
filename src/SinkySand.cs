/*
 * Slice subtype whose static factories build sinky-sand slices through PrefabFactory and shift
 * them index units along z. The blank, start and end variants are identical: they ignore
 * previousTraversability, colour the slice, add its exterior and mark it fully traversable. Create
 * copies the previous traversability instead, adds a random interior and recomputes
 * traversability.
 */
using System;
using UnityEngine;

public class SinkySand : Slice {

    /// <summary>
    /// These static methods hide Slice's methods of the same signature. They are used only when
    /// called through SinkySand.
    /// </summary>
    new public static Slice CreateBlank(int index, bool[] previousTraversability) {
        var s2 = PrefabFactory.Instance.CreateSlice("sinkySand");
        var s = s2.GetComponent<SinkySand>();
        s.index = index;
        // Using += keeps the prefab's own offset. For example, index 3 adds 3 on z.
        s.transform.position += Vector3.forward * index;
        s.Color();
        s.makeExterior(false, true, true, false);
        s.SetFullyTraversable();

        return s;
    }

    new public static Slice CreateStart(int index, bool[] previousTraversability) {
        var s2 = PrefabFactory.Instance.CreateSlice("sinkySand");
        var s = s2.GetComponent<SinkySand>();
        s.index = index;
        s.transform.position += Vector3.forward * index;
        s.Color();
        s.makeExterior(false, true, true, false);
        s.SetFullyTraversable();

        return s;
    }

    new public static Slice CreateEnd(int index, bool[] previousTraversability) {
        var s2 = PrefabFactory.Instance.CreateSlice("sinkySand");
        var s = s2.GetComponent<SinkySand>();
        s.index = index;
        s.transform.position += Vector3.forward * index;
        s.Color();
        s.makeExterior(false, true, true, false);
        s.SetFullyTraversable();

        return s;
    }

    new public static Slice Create(int index, bool[] previousTraversability) {
        var s2 = PrefabFactory.Instance.CreateSlice("sinkySand");
        var s = s2.GetComponent<SinkySand>();
        s.index = index;
        s.transform.position += Vector3.forward * index;

        // The previous slice's traversability is applied before the interior is built and
        // traversability recomputed.
        s.SetTraversability(previousTraversability);
        s.Color();

        s.makeExterior(false, true, true, false);
        // The integer range excludes 4, so the first argument is 0 to 3.
        s.makeInterior(UnityEngine.Random.Range(0, 4), false, false);

        s.ComputeTraversability();
        return s;
    }

}
