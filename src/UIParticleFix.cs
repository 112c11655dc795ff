using System.Collections;
using UnityEngine;

/// <summary>
/// Attach this script as a parent of the UI particle system.
/// Particles remain in position unless Simulation Space is set to Local.
/// (Ambient Particles should remain as it is.)
/// </summary>
public class UIParticleFix : MonoBehaviour
{

    [SerializeField]
    private float delay; //Adjust delay until you're happy with the positions of your particles

    private ParticleSystem particleSystem;
    /// <summary>
    /// Needs a ParticleSystem on the same object.
    /// </summary>
    private void Awake()
    {
        particleSystem = GetComponent<ParticleSystem>();
    }
    /// <summary>
    /// Stops the system on every enable and restarts it after the delay, so particles spawn once
    /// the UI has been laid out.
    /// </summary>
    void OnEnable()
    {
        particleSystem.Stop();
        StartCoroutine(WaitThenPlay(delay));
    }
    private IEnumerator WaitThenPlay(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        particleSystem.Play();
    }

}
