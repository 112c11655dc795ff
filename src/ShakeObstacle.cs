/*
 * Obstacle that plays its Animation on every hit and then runs the base hit handling. It plays a
 * shake clip only when the obstacle survived the hit inside a fixed x range.
 */
using UnityEngine;

public class ShakeObstacle : Obstacle {

    public AudioClip shakeAudio;

    Animation _animation;
    /// <summary>
    /// Fetches the Animation component on first access and caches it. The result can still be null,
    /// which Hit checks.
    /// </summary>
    Animation animation {
        get {
            if (_animation == null) {
                _animation = GetComponent<Animation>();
            }
            return _animation;
        }
    }

    public override void Hit(int damage, ImpactStrength impactStrength) {
        if (animation != null) {
            animation.Play();
        }

        // Base handling runs before the health test, so the sound plays only if this hit left
        // health above zero.
        base.Hit(damage, impactStrength);

        // Accepts x in the half-open range [-1, 10.5).
        if (transform.position.x >= -1f &&
            transform.position.x < 10.5f &&
            health > 0 &&
            shakeAudio != null) {
            AudioSource.PlayClipAtPoint(shakeAudio, transform.position);
        }
    }

}
