/*
 * Spawns timed lightning strikes around a coil. Create sets the range, periods and arc count on a
 * new prefab instance before Unity calls Start, and Start launches concurrentArcs independent
 * ArcLoop coroutines. Each loop picks a whole-number point within range of the emitter, at the
 * coil's height, and waits a random delay. It then shows a one-second glow there, plays the sparks
 * in turn, and draws the lightning and ground shock. Finally it starts a new ArcLoop to replace
 * itself.
 */
using UnityEngine;
using System.Collections;

public class TeslaCoil : MonoBehaviour {
    public Transform emitter;
    public Color startColor;
    public Color endColor;
    public ParticleSystem[] sparks;
    float range;
    float minPeriod;
    float maxPeriod;
    int concurrentArcs;

    const float glowTime = 1f;
    const float sparkEffectTime = 0.1f;
    const float shockTime = 0.4f;
    const float arcTime = 0.2f;

    bool keepArcing = true;

    public static TeslaCoil Create(float range, float minPeriod, float maxPeriod, int concurrentArcs)
    {
        GameObject obj = PrefabFactory.Instance.CreateTeslaCoil();
        TeslaCoil teslaCoil = obj.GetComponent<TeslaCoil>();
        teslaCoil.range = range;
        teslaCoil.minPeriod = minPeriod;
        teslaCoil.maxPeriod = maxPeriod;
        teslaCoil.concurrentArcs = concurrentArcs;

        return teslaCoil;
    }

    private void Start()
    {
        StartArcing();
    }

    private void StartArcing()
    {
        for (int i = 0; i < concurrentArcs; i++)
            StartCoroutine(ArcLoop(true));
    }

    private IEnumerator ArcLoop(bool first)
    {
        // Unity's overloaded comparison makes this false once the coil is destroyed, which ends
        // the chain of loops.
        if (this != null)
        {
            Vector3 space = new Vector3(Mathf.Round(emitter.position.x + Random.Range(-range, range)), transform.position.y, Mathf.Round(emitter.position.z + Random.Range(-range, range)));
            if ((space - transform.position).magnitude <= 1) {
                // Too near the coil to strike: try again next frame.
                yield return null;
            }
            else {
                // The first delay may be 0, which spreads the first strikes of the concurrent
                // loops apart; later delays are at least minPeriod.
                float delay = Random.Range(first ? 0f : minPeriod, maxPeriod);

                yield return new WaitForSeconds(delay);

                if (GameData.gameState != GameState.PAUSED)
                {
                    GlowEffect.Create(space, glowTime);

                    // The first spark waits out glowTime minus sparkEffectTime, and the rest split
                    // sparkEffectTime between them; with 4 sparks they play at 0.9, 0.925, 0.95
                    // and 0.975 seconds.
                    float sparkTime = sparks.Length == 0 ? 0f : sparkEffectTime / sparks.Length;
                    for (int i = 0; i < sparks.Length; i++)
                    {
                        if (i == 0) //wait for the rest of glow effect to complete before the arc
                            yield return new WaitForSeconds(glowTime - sparkEffectTime);
                        else
                            yield return new WaitForSeconds(sparkTime);

                        sparks[i].Play();
                    }

                    // Checked again because a pause may have begun during the second or so of glow
                    // and spark waits.
                    if (GameData.gameState != GameState.PAUSED)
                    {
                        LightningEffect.Create(emitter.position, space, arcTime, startColor, endColor);
                    
                        GroundShockEffect.Create(space, shockTime);
                    }
                }
            }

            StartCoroutine(ArcLoop(false));
        }

        
    }
}
