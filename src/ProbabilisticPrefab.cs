/*
 * Serializable entry pairing a prefab with an integer weight and a unique flag.
 */
using System;
using Random = UnityEngine.Random;

[Serializable]
public class ProbabilisticPrefab {
    public UnityEngine.Object prefab;
    public int weight;
    public bool unique;
}
