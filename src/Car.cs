using UnityEngine;

/// <summary>
/// Vehicle of a Road row. The road moves it by Speed(), which is signed by the way the car faces,
/// so a car facing left crosses the board toward -x.
/// </summary>
public class Car : MonoBehaviour, ICar
{
    public float audioFadeRate = 2f;

    float speed;
    float targetVolume;

    public float Speed()
    {
        return transform.forward.x < 0 ? -speed : speed;
    }

    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }

    public void Drive()
    {
        Animation anim = GetComponent<Animation>();
        if (anim != null)
        {
            anim.Play();
        }
    }

    // Rolled onto its roof; it still slides on across the road.
    public void Flip()
    {
        transform.Rotate(0, 0, 180);
        StopParticles();
        FadeOutAudio();
    }

    public void PlayParticles()
    {
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
        {
            p.Play();
        }
    }

    public void StopParticles()
    {
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
        {
            p.Stop();
        }
    }

    public void FadeInAudio()
    {
        targetVolume = 1;
        AudioSource source = GetComponent<AudioSource>();
        if (!source.isPlaying)
        {
            source.Play();
        }
    }

    public void FadeOutAudio()
    {
        targetVolume = 0;
    }

    void Update()
    {
        AudioSource source = GetComponent<AudioSource>();
        source.volume = Mathf.MoveTowards(source.volume, targetVolume, audioFadeRate * Time.deltaTime);
    }
}
