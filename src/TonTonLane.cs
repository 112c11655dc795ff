/*
 * A fully traversable lane slice on which herders walk one way at one speed, both picked at random
 * for each lane. Creation places five herders already spread along the lane. After that, Update
 * spawns one at the lane's starting edge whenever its random timer expires, but only once the
 * player has started playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class TonTonLane : Slice
{
    const int minLaneSpacing = 6;

    float nextTonTon;
    bool direction;
    float speed;

    static int lastLaneIndex = 0;
    
    public float minTonTonPeriod = 1;
    public float maxTonTonPeriod = 4;

    public float minSpeed = 2;
    public float maxSpeed = 4;

    public static Slice Create(int index, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice("tonTonLane");
        TonTonLane groundLane = obj.GetComponent<TonTonLane>();
        groundLane.index = index;
        groundLane.transform.position += Vector3.forward * index;
        groundLane.Color();
        groundLane.SetFullyTraversable();
        groundLane.StartTonTons();

        lastLaneIndex = index;

        return groundLane;
    }

    protected void Start()
    {
    }

    private void StartTonTons()
    {
        direction = Random.Range(0, 2) == 0;
        speed = Random.Range(minSpeed, maxSpeed);
        nextTonTon = Time.time;

        List<Herder> tontons = new List<Herder>();
        for (int i = 0; i < 5; i++)
        {
            GameObject obj = PrefabFactory.Instance.CreateTonTon();
            Herder tonton = obj.GetComponent<Herder>();
            tonton.Init((direction ? -5 * Vector3.right : 15 * Vector3.right) + Vector3.forward * index + Vector3.up * SurfaceHeight(), (direction ? Vector3.right : Vector3.left), speed);
            
            tontons.Add(tonton);
            
            float period = Random.Range(minTonTonPeriod, maxTonTonPeriod);
            // Each new herder shifts every herder placed so far, itself included, by speed times a
            // fresh period, so neighbours end up speed*period apart as if they had been spawned
            // over time. With speed 3 and a 2 second period, the gap is 6 units.
            foreach (Herder t in tontons)
            {
                t.transform.position += (direction ? Vector3.right : Vector3.left) * speed * period;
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
            // Moving the due time forward keeps the countdown frozen; because it starts at
            // Time.time, the first spawn comes as soon as play begins.
            nextTonTon += Time.deltaTime;
            return;
        }
        else if (Time.time >= nextTonTon)//generate a new tonton, past its due time
        {
            GameObject obj = PrefabFactory.Instance.CreateTonTon();
            Herder tonton = obj.GetComponent<Herder>();
            // Herders moving right start at x -5 and those moving left at x 15, at this lane's z
            // and surface height.
            tonton.Init((direction ? -5 * Vector3.right : 15 * Vector3.right) + Vector3.forward * index + Vector3.up * SurfaceHeight(), (direction ? Vector3.right : Vector3.left), speed);

            nextTonTon = Time.time + Random.Range(minTonTonPeriod, maxTonTonPeriod);
        }

        // The base update only runs when the game is unpaused and the player has started.
        base.Update();
    }
}
