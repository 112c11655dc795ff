using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SarlaccPit : MonoBehaviour
{
    /// <summary>
    /// The animation to play upon eating.
    /// </summary>
    public string eatAnimation = string.Empty;
    /// <summary>
    /// The animation to play when idle.
    /// </summary>
    public string idleAnimation = string.Empty;
    /// <summary>
    /// The list of gibs that are currently in the funnel.
    /// </summary>
    private List<Gibs> containedGibs;
    /// <summary>
    /// The sound to play when the pit belches.
    /// </summary>
    public AudioClip burpSound;

    /// <summary>
    /// Called when the object is instantiated.
    /// </summary>
    private void Start()
    {
        // The list is created in Start, so trigger events before Start would find it null.
        containedGibs = new List<Gibs>();
    }

    /// <summary>
    /// Executes when an object enters the pit.
    /// </summary>
    /// <param name="other">The object that entered the pit.</param>
    private void OnTriggerEnter(Collider other)
    {
        MainPlayer player = other.GetComponent<MainPlayer>();

        if (player != null)
        {
            // Kill the player
            player.Damage(100, false);

            StartCoroutine(DoEatEffect());
        }
        else
        {
            Gibs gib = other.GetComponent<Gibs>();

            // A gib with several colliders can enter more than once, so duplicates are skipped.
            if (gib != null && !containedGibs.Contains(gib))
            {
                containedGibs.Add(gib);
            }
        }
    }

    /// <summary>
    /// Executes when an object goes out the pit.
    /// </summary>
    /// <param name="other">The object that exited the pit.</param>
    private void OnTriggerExit(Collider other)
    {
        Gibs gib = other.GetComponent<Gibs>();

        if (gib != null)
        {
            // Destroyed gibs may never fire exit and stay in the list as null; Belch skips those.
            containedGibs.Remove(gib);
        }
    }

    /// <summary>
    /// Plays the eating animation a second after the player falls into the pit,
    /// then returns to the idle animation.
    /// </summary>
    private IEnumerator DoEatEffect()
    {
        yield return new WaitForSeconds(1.0f);

        // Play eat animation
        if (eatAnimation != string.Empty)
        {
            GetComponent<Animation>().Play(eatAnimation);
            yield return new WaitForSeconds(GetComponent<Animation>().GetClip(eatAnimation).length);
            if (idleAnimation != string.Empty)
            {
                GetComponent<Animation>().Play(idleAnimation);
            }
        }
    }

    /// <summary>
    /// Belches a bunch of gibs out (to be called as an animation event).
    /// </summary>
    public void Belch()
    {
        // Force gibs out
        foreach (Gibs gib in containedGibs)
        {
            if (gib != null)
            {
                // Each gib gets a velocity of 6 up and 2 sideways, pointed in a random direction
                // around the vertical axis.
                gib.AddForce(Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.up) * (Vector3.up * 6.0f + Vector3.right * 2.0f), ForceMode.VelocityChange);
            }
        }

        if (burpSound != null)
            AudioSource.PlayClipAtPoint(burpSound, GetComponent<Collider>().bounds.center);
    }
}
