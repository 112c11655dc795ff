using UnityEngine;

/// <summary>
/// A carried weapon with limited ammo; subclasses do the shooting in attack.
/// </summary>
public class Weapon : MonoBehaviour
{
    public int ammo;
    public float range;
    public int damage;
    public DestructionEffect destructionEffect;
    public Piercing piercing;
    public AudioClip[] fleshImpactSounds = new AudioClip[0];

    // Returns true when the ammo is used up and the weapon should be discarded.
    protected virtual bool attack(Vector3 visualOrigin, Vector3 shotOrigin, Vector3 direction)
    {
        return --ammo <= 0;
    }

    protected void PlayFleshImpactSound()
    {
        if (fleshImpactSounds.Length > 0)
        {
            SoundsManager.PlayClip(fleshImpactSounds[Random.Range(0, fleshImpactSounds.Length)]);
        }
    }
}
