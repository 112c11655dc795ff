/*
 * Start plays the idle pose, and Update replays it whenever the Animation stops, until Die sets
 * dead. For a Crumble death, Die turns each part that has a Gibs component into gibs pushed
 * upward. For any death type, it then disables every child AudioSource.
 */
using UnityEngine;

/// <summary>
/// A character model made of parts: it holds its idle pose and crumbles into gibs on death.
/// </summary>
public class Character : MonoBehaviour
{
    public string idlePose = string.Empty;
    public GameObject[] parts = new GameObject[0];

    /// <summary>
    /// Set by Die and never cleared here; it stops Update from replaying the idle pose.
    /// </summary>
    protected bool dead;

    protected virtual void Start()
    {
        if (idlePose != string.Empty)
        {
            GetComponent<Animation>().Play(idlePose);
        }
    }

    protected virtual void Update()
    {
        if (!dead && idlePose != string.Empty && !GetComponent<Animation>().isPlaying)
        {
            GetComponent<Animation>().Play(idlePose);
        }
    }

    public virtual void Die(DeathState deathType)
    {
        dead = true;
        if (deathType == DeathState.Crumble)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                Gibs gibs = parts[i].GetComponent<Gibs>();
                if (gibs != null)
                {
                    gibs.StartGibbing();
                    gibs.AddForce(Vector3.up * 100f, ForceMode.Force);
                }
            }
        }
        foreach (AudioSource audio in GetComponentsInChildren<AudioSource>())
        {
            audio.enabled = false;
        }
    }
}
