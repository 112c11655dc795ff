/*
 * Runs a lane slice that sends mammoth herders across it at one random speed and direction. Create
 * places the lane at its index, marks it fully traversable and fills it with five mammoths. Update
 * then spawns another mammoth each time a random timer runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class MammothLane : Slice
{
    const int minLaneSpacing = 6;

    float nextMammoth;
    bool direction;
    float speed;

    public float minMammothPeriod = 1f;
    public float maxMammothPeriod = 4f;
	public float minSpeed = 2f;
	public float maxSpeed = 4f;

    private static int lastLaneIndex = 0;

    public static Slice Create(int index, bool[] previousTraversability)
    {
        GameObject lane = PrefabFactory.Instance.CreateSlice("mammothLane");
        MammothLane mammothLane = lane.GetComponent<MammothLane>();
        mammothLane.index = index;
        mammothLane.transform.position += Vector3.forward * index;
        mammothLane.Color();
        mammothLane.SetFullyTraversable();
        mammothLane.StartMammoths();

        lastLaneIndex = index;

        return mammothLane;
    }

    protected void Start()
    {
    }

    void StartMammoths()
    {
        // True means mammoths start at x = -5 and move right; false means they start at x = 15 and
        // move left.
        this.direction = (Random.Range(0, 2) == 0);
        this.speed = Random.Range(minSpeed, maxSpeed);
        this.nextMammoth = Time.time;
        // Advances the mammoths already spawned so that the entire lane is filled with them when generation begins
        List<Herder> mammoths = new List<Herder>();
        for (int i = 0; i < 5; i++)
        {
            GameObject mammoth = PrefabFactory.Instance.CreateMammoth();
            Herder herder = mammoth.GetComponent<Herder>();
            herder.Init(
                (direction ? -5 * Vector3.right  : 15 * Vector3.right) + Vector3.forward * (index + 0.5f) + Vector3.up * SurfaceHeight(),
                direction ? Vector3.right : Vector3.left,
                speed
            );
            mammoths.Add(herder);
            float spawnPeriod = Random.Range(minMammothPeriod, maxMammothPeriod);
            // Each new mammoth spawns at the start, then every mammoth so far moves on by speed
            // times one random period, so earlier ones end further along. With speed 3 and periods
            // 2 then 1, the first has moved 9 units and the second 3.
            foreach (Herder mammothToMove in mammoths)
            {
                mammothToMove.transform.position += (direction ? Vector3.right : Vector3.left) * speed * spawnPeriod;
            }            
        }
    }

    protected override void Update()
    {
        if (GameData.gameState == GameState.PAUSED)
        {
            return;
        }
        if (!MainPlayer.Instance.HasStartedPlaying())
        {
            // Moving the deadline forward by each frame's time keeps the wait frozen until the
            // player starts.
            this.nextMammoth += Time.deltaTime;
            return;
        }
        if (Time.time >= this.nextMammoth)
        {
            // Spawn mammoth
            GameObject mammoth = PrefabFactory.Instance.CreateMammoth();
            Herder herder = mammoth.GetComponent<Herder>();
            herder.Init(
                (direction ? -5 * Vector3.right  : 15 * Vector3.right) + Vector3.forward * (index + 0.5f) + Vector3.up * SurfaceHeight(),
                direction ? Vector3.right : Vector3.left, 
                speed
            );
            // The next spawn comes a random minMammothPeriod to maxMammothPeriod seconds from now.
            this.nextMammoth = Time.time + Random.Range(this.minMammothPeriod, this.maxMammothPeriod);
        }
        // base.Update is skipped while paused or before play starts.
        base.Update();
    }
}
