/*
 * Draws rain as pooled line-renderer drops with particle splashes, run by a singleton whose static
 * StartRaining and StopRaining ramp a drops-per-second rate toward a target. Each frame, Update
 * moves the rate and accumulates a fractional drop budget. It then fades active drops, moves spent
 * ones into an inactive pool and spawns as many whole drops as the budget allows. Raining also
 * runs a thunder coroutine that flashes the sun and plays a random clip. Start must run before the
 * static calls, since it sets the instance and the lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RainEffect : MonoBehaviour
{

    /// <summary>
    /// Half extents of the box around this transform where drops start; each axis is sampled from
    /// -range to +range.
    /// </summary>
    public Vector3 range;

    public float dropsPerSecond;

    /// <summary>
    /// Seconds a drop takes to fade out; Start divides by it to get the per-second fade rate.
    /// </summary>
    public float dropTTL;

    public Color dropColor;

    public Color splashColor;

    public GameObject dropPrefab;

    public LayerMask splashCollidesWith;

    [SerializeField]
    private AudioClip[] thunderClips;

    /// <summary>
    /// Drops currently visible and fading; inactiveDrops holds disabled ones for reuse, so new
    /// GameObjects are only instantiated when that pool is empty.
    /// </summary>
    List<Raindrop> activeDrops;

    List<Raindrop> inactiveDrops;

    float dps;

    float dpsTarget;

    bool isRaining;

    /// <summary>
    /// Fractional count of drops owed; whole drops are spawned and subtracted each frame, and the
    /// remainder carries over.
    /// </summary>
    float makeDrops;

    float dropFadeRate;

    Color clearColor;

    /// <summary>
    /// Ramp speed in drops per second per second while rain builds up; stopping uses 150 instead,
    /// in Update.
    /// </summary>
    const float dpsChangeRate = 50f;

    static RainEffect instance;

    public static void StartRaining()
    {
        instance.dps = 0f;
        instance.dpsTarget = instance.dropsPerSecond;
        // Stops any thunder or volcano coroutine before starting a fresh thunder loop, so only one
        // runs.
        instance.StopAllCoroutines();
        instance.StartCoroutine(instance.ThunderAndLightning());
    }

    public static void StopRaining()
    {
        instance.dpsTarget = 0f;
        // Drops already falling finish their fade; only new spawning ramps down.
        instance.StopAllCoroutines();
    }

    IEnumerator ThunderAndLightning()
    {
        while (true)
        {
            // Waits between 0.1 and 8 seconds, then flashes; the thunder clip follows one second
            // after the flash.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 8f));
            Sun.Flash(SunStateType.Rainy);
            yield return new WaitForSeconds(1f);
            AudioSource.PlayClipAtPoint(thunderClips[UnityEngine.Random.Range(0, thunderClips.Length)], Camera.main.transform.position);
        }
    }


    public static void StartVolcano()
    {
        // Stopping all coroutines also ends the thunder loop started by StartRaining.
        instance.StopAllCoroutines();
        instance.StartCoroutine(instance.VolcanoStuff());
    }

    public static void StopVolcano()
    {
        instance.StopAllCoroutines();
    }


    IEnumerator VolcanoStuff()
    {
        yield break;
    }

    // Use this for initialization
    void Start()
    {
        if (QualityController.lowSettings)
        {
            // Low settings cut the rate to an eighth, e.g. 400 drops per second becomes 50.
            dropsPerSecond /= 8f;
        }

        instance = this;

        activeDrops = new List<Raindrop>();
        inactiveDrops = new List<Raindrop>();
        dropFadeRate = 1f / dropTTL;
        // Same color with zero alpha, the end point of each drop's fade.
        clearColor = new Color(dropColor.r, dropColor.g, dropColor.b, 0f);

        // Starts with a zero target and silent audio, so nothing rains until StartRaining is
        // called.
        StopRaining();
        GetComponent<AudioSource>().volume = 0f;
    }


    // Update is called once per frame
    void Update()
    {
        if (GameData.gameState == GameState.PAUSED)
        {
            return;
        }

        // Ramps at 150 per second toward zero and 50 per second otherwise; e.g. going from 0 to a
        // target of 100 takes 2 seconds.
        dps = Mathf.MoveTowards(dps, dpsTarget, (dpsTarget == 0f ? 150f : dpsChangeRate) * Time.deltaTime);
        // At 30 drops per second and 0.02 s frames, makeDrops gains 0.6 per frame: no drop on the
        // first frame, then one at 1.2, leaving 0.2.
        makeDrops += dps * Time.deltaTime;

        if (dps != dpsTarget)
        {
            // Volume follows the ramp as a fraction of the full rate and is left unchanged once
            // the target is reached.
            GetComponent<AudioSource>().volume = dps / dropsPerSecond;
        }

        // Once the rain has fully stopped, the pooled drop GameObjects are destroyed.
        if (dps == 0 && dpsTarget == 0f)
        {
            foreach (Raindrop r in inactiveDrops)
            {
                Destroy(r.go);
            }
            inactiveDrops.Clear();
        }

        // Spent drops are collected first and moved afterwards, since activeDrops cannot be
        // modified while it is being enumerated.
        List<Raindrop> aux = new List<Raindrop>();

        // fade and turn off active drops
        foreach (Raindrop r in activeDrops)
        {
            r.alpha -= dropFadeRate * Time.deltaTime;
            if (r.alpha <= 0f)
            {
                r.go.SetActive(false);
                aux.Add(r);
            }
            else
            {
                // An alpha of 1 gives the full drop color and 0 gives clearColor.
                Color c = Color.Lerp(dropColor, clearColor, 1f - r.alpha);
                r.lr.SetColors(c, c);
            }
        }

        foreach (Raindrop r in aux)
        {
            activeDrops.Remove(r);
            inactiveDrops.Add(r);
        }


        // Raining
        for (int i = (int)makeDrops; i > 0; --i)
        {
            Raindrop r = null;

            if (inactiveDrops.Count > 0)
            {
                r = inactiveDrops[0];
                inactiveDrops.Remove(r);
            }
            else
            {
                r = new Raindrop(dropPrefab);
            }

            // get random spot
            Vector3 from = transform.position + new Vector3(UnityEngine.Random.Range(-range.x, range.x), UnityEngine.Random.Range(-range.y, range.y), UnityEngine.Random.Range(-range.z, range.z)) + Vector3.up * 20f;

            // Default end point 15 units below the start, used when the ray hits nothing.
            Vector3 to = from + Vector3.down * 15f;

            float shortDist = 25f;
            // RaycastAll results are not ordered by distance, so the loop below keeps the nearest
            // hit within 25 units and ends the drop there.
            RaycastHit[] hits = UnityEngine.Physics.RaycastAll(from, Vector3.down, 25f, splashCollidesWith);

            for (int j = 0; j < hits.Length; ++j)
            {
                if (hits[j].distance < shortDist)
                {
                    shortDist = hits[j].distance;
                    to = hits[j].point;
                }
            }

            r.go.SetActive(true);
            r.lr.SetColors(dropColor, dropColor);
            r.lr.SetPosition(0, from);
            r.lr.SetPosition(1, to);

            // splash particle
            Vector3 splashVelocity = 0.5f * Vector3.right + Vector3.up;

            // Emits six splash particles 60 degrees apart around the vertical axis, each with the
            // same outward and upward velocity.
            for (int j = 0; j < 6; j++)
            {
                GetComponent<ParticleSystem>().Emit(to, Quaternion.Euler(0, j * 1f / 6f * 360f, 0) * splashVelocity, 0.1f, 0.7f, splashColor);
            }

            r.alpha = 1f;
            // Decrementing the budget inside the loop keeps the fractional part for the next
            // frame.
            makeDrops--;
            activeDrops.Add(r);

        }

    }

    /// <summary>
    /// One pooled drop: its GameObject, the two-point LineRenderer that draws it, and its remaining
    /// alpha from 1 down to 0.
    /// </summary>
    protected class Raindrop
    {
        public GameObject go;
        public LineRenderer lr;
        public float alpha;

        public Raindrop(GameObject prefab)
        {
            go = Instantiate(prefab);
            lr = go.GetComponent<LineRenderer>();
            lr.SetVertexCount(2);
        }
    }
}
