/*
 * Models a blocking object that tests piercing and takes damage from hits. CanPierce and
 * DoesImpactDamage compare ordered levels. Hit subtracts damage only when the obstacle is
 * breakable and the impact is strong enough. Break plays audio, starts child gibs, marks the slice
 * column walkable and destroys the object.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {

	public Piercing piercing;
	public bool breakable;
	public ImpactStrength minimumImpact;
	public AudioClip blockAudio;
	public AudioClip damageAudio;
	public AudioClip breakAudio;
	public int health;
	public bool clearSpaceOnBreak = true;
	
	/// <summary>
	/// Ranks None &lt; Flesh &lt; Wood &lt; Metal and passes p when it is at least this obstacle's
	/// level. For example, Wood piercing passes Flesh and Wood obstacles but not Metal ones. Any
	/// other value returns false.
	/// </summary>
	public bool CanPierce(Piercing p) {
		switch (piercing) {
		case Piercing.None: return true;
		case Piercing.Flesh:
			if (p == Piercing.None) {
				return false;
			}
			return true;
		case Piercing.Wood:
			if (p == Piercing.None || p == Piercing.Flesh) {
				return false;
			}
			return true;
		case Piercing.Metal:
			if (p == Piercing.None || p == Piercing.Flesh || p == Piercing.Wood) {
				return false;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Damages when strength is at or above minimumImpact in the order Low &lt; Medium &lt; High. A
	/// strength of All always damages; a minimumImpact of All is met only by strength All.
	/// </summary>
	public bool DoesImpactDamage(ImpactStrength strength) {
		switch (strength) {
		case ImpactStrength.Low:
			if (minimumImpact == ImpactStrength.Low) {
				return true;
			}
			break;
		case ImpactStrength.Medium:
			if (minimumImpact == ImpactStrength.Low || minimumImpact == ImpactStrength.Medium) {
				return true;
			}
			break;
		case ImpactStrength.High:
			if (minimumImpact == ImpactStrength.Low || minimumImpact == ImpactStrength.Medium || minimumImpact == ImpactStrength.High) {
				return true;
			}
			break;
		case ImpactStrength.All:
			return true;
		}
		return false;
	}
	
	public virtual void Hit(int damage, ImpactStrength impactStrength) {
		// Once health is at or below zero, later hits do nothing, so Break runs once.
		if (health <= 0) {
			return;
		}
		else if (!breakable || !DoesImpactDamage(impactStrength)) {
			if (blockAudio != null) {
				GetComponent<AudioSource>().PlayOneShot(blockAudio);
			}
			return;
		}
		
		// Example: health 3 and damage 2 leave 1 and play the damage clip; the next identical hit
		// gives -1 and breaks.
		health = health - damage;
		if (health <= 0) {
			Break();
		} else {
			if (damageAudio != null) {
				GetComponent<AudioSource>().PlayOneShot(damageAudio);
			}
		}
	}
	
	protected virtual void Break() {
		if (breakAudio != null) {
			// PlayClipAtPoint plays on its own temporary source, so the clip outlives the Destroy
			// below.
			AudioSource.PlayClipAtPoint(breakAudio, transform.position);
		}
		
		Gibs[] gibs = GetComponentsInChildren<Gibs>();
		foreach (Gibs g in gibs) {
			g.StartGibbing();
		}

		MakeSpaceWalkable();
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// The column is the rounded x position, e.g. x=4.49 clears column 4. It is skipped when
	/// clearSpaceOnBreak is off or no parent Slice exists.
	/// </summary>
	protected void MakeSpaceWalkable() {
		if (!clearSpaceOnBreak) {
			return;
		}
		
		Slice slice = GetComponentInParent<Slice>();
		if (slice == null) {
			return;
		}
		
		slice.SetWalkability((int)Mathf.Round(transform.position.x), true);
	}
}
