/*
 * Builds one lane of the level (field, jungle or forest) and streams herd animals across it along
 * the x axis. A static factory creates the slice at z equal to its index and records whether it
 * spawns herders. Start then fixes a speed, spawn interval, direction and animal prefab for the
 * lane and pre-fills it with animals already in motion. Update keeps spawning at the lane edge
 * while the game is playing. Direction comes from a static flag that all lanes share and each
 * reads once, in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class Herd : Slice {

    public GameObject[] herderPrefab;
    public float minSpacing = 1.0f;
    public float maxSpacing = 1.0f;
    public float minSpeed   = 1.0f;
    public float maxSpeed   = 3.0f;

    public bool preWarm = true;
    public bool doOnce  = false;
    [SerializeField] private GameObject groundMarks;


    // -----
    // Local.
    // -----

    static bool currentDirection = false;

    int     dinoSelect;
    bool    hasHerders  = true;
    float   nextHerderTime;
    float   speed;
    bool    direction;
    /// <summary>
    /// Added to every spawn position; jungle and forest lanes shift their animals half a unit along
    /// z.
    /// </summary>
    Vector3 offset      = Vector3.zero;


    // -----
    // External.
    // -----

    public static void SetDirection(bool dir)
    {
        currentDirection = dir;
    }

    public static Slice CreateField(int index, bool[] previousTraversability) {
        GameObject sliceObject = PrefabFactory.Instance.CreateSlice ("fieldherd");
        Herd slice = sliceObject.GetComponent<Herd> ();

        slice.index = index;
        slice.transform.position += Vector3.forward * index;
        slice.Color ();
        slice.makeExterior (false, true, true, false);
        slice.SetTraversability (previousTraversability);

        slice.ComputeTraversability ();
        return slice;
    }

    /// <summary>
    /// Differs from CreateField in three ways: herders are optional, spawns use the half-unit
    /// offset, and makeInterior gets 2, 3 or 4, since the integer Random.Range excludes its upper
    /// bound.
    /// </summary>
    public static Slice CreateJungle(int index, bool[] previousTraversability, bool hasHerders = true) {
        GameObject sliceObject = PrefabFactory.Instance.CreateSlice("jungleherd");
        Herd slice = sliceObject.GetComponent<Herd>();

        slice.hasHerders = hasHerders;
        slice.offset     = Vector3.forward * 0.5f;

        slice.index = index;
        slice.transform.position += Vector3.forward * index;
        slice.Color();
        slice.makeExterior(false, true, true, false);
        slice.SetTraversability(previousTraversability);
        slice.makeInterior(Random.Range(2, 5), false, true);

        slice.ComputeTraversability();
        // Lanes without herders also hide their ground marks.
        if (slice.groundMarks != null &&
            !hasHerders)
        {
            slice.groundMarks.SetActive(false);
        }
        return slice;
    }

    public static Slice CreateForest(int index, bool[] previousTraversability, bool hasHerders = true) {
        GameObject sliceObject = PrefabFactory.Instance.CreateSlice("forestherd");
        Herd slice = sliceObject.GetComponent<Herd>();

        slice.hasHerders = hasHerders;
        slice.offset     = Vector3.forward * 0.5f;

        slice.index = index;
        slice.transform.position += Vector3.forward * index;
        slice.Color();
        slice.makeExterior(false, true, true, false);
        slice.SetTraversability(previousTraversability);
        slice.makeInterior(Random.Range(2, 5), false, true);

        slice.ComputeTraversability();
        if (slice.groundMarks != null &&
            !hasHerders)
        {
            slice.groundMarks.SetActive(false);
        }
        return slice;
    }

    void Start() {

        if (!hasHerders) return;

        speed = Random.Range (minSpeed, maxSpeed);
        // Dividing the spacing in world units by the speed gives the seconds between spawns; e.g.
        // spacing 1 at speed 2 spawns every 0.5 s.
        nextHerderTime = Time.time + (Random.Range (minSpacing, maxSpacing) / speed);
        direction = currentDirection;
        // One animal kind is chosen per lane and reused for every spawn in it.
        dinoSelect = Random.Range(0, herderPrefab.Length);

        PreWarm();
    }

    /// <summary>
    /// Simulates past spawns so the lane starts full. Each pass moves the existing animals by the
    /// distance one gap would have covered, then spawns a new one at the edge, stopping once any
    /// animal is below x -5 or above 15. Speed times gap cancels the division, so animals end up
    /// spacing units apart; e.g. spacing 1.5 at speed 3 gives a 0.5 s gap and a 1.5 unit step.
    /// </summary>
    void PreWarm()
    {
        if (!hasHerders || 
            !preWarm)
        {
            return;
        }

        float timeOffset = 0.0f;
        List<Herder> herders = new List<Herder>();
        while (true)
        {
            // Move all.
            bool outOfBounds = false;
            foreach (Herder herder in herders)
            {
                herder.transform.position += herder.transform.forward * speed * timeOffset;

                if (herder.transform.position.x < -5f ||
                    herder.transform.position.x > 15f)
                {
                    outOfBounds = true;
                }
            }

            if (outOfBounds)
            {
                return;
            }

            // Spawn new.
            GameObject obj = GameObject.Instantiate(herderPrefab[dinoSelect]);
            Herder     hrd = obj.GetComponent<Herder>();
            hrd.Init( new Vector3(direction? 15 : -5, SurfaceHeight(), index) + offset,
                 direction ? Vector3.left : Vector3.right, speed );
            herders.Add(hrd);

            // Prepare for next.
            timeOffset = Random.Range(minSpacing, maxSpacing) / speed;

        }

    }

    void Update () 
	{
        if (!hasHerders || 
            GameData.gameState != GameState.PLAYING) {
            return;
        }
        // If Time.time advanced while the state was not PLAYING, an overdue spawn fires on the
        // first playing frame. The next time is counted from now, so only one spawn catches up.
        if (Time.time >= nextHerderTime) {
            // Spawn new.
            if (herderPrefab != null)
            {
                GameObject obj = GameObject.Instantiate(herderPrefab[dinoSelect]);
                Herder     hrd = obj.GetComponent<Herder>();
                hrd.Init(new Vector3(direction ? 15 : -5, SurfaceHeight(), index) + offset,
                     direction ? Vector3.left : Vector3.right, speed);
            }

            // Prepare for next.
            nextHerderTime = Time.time + (Random.Range(minSpacing, maxSpacing) / speed);

            // Stop.
            if (doOnce) {
                // With doOnce, Update spawns at most one animal, after any pre-warmed ones.
                hasHerders = false;
            }
        }
    }
}
