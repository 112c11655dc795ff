/*
 * Crushes whatever the legs' trigger touches, checking Obstacle, Enemy, Herder and MainPlayer in
 * that order and acting only on the first match. The first three take 100 damage, enemies also get
 * a downward push of 50, and the player is squashed.
 */
using UnityEngine;

public class WalkerLegs : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        Obstacle obstacle = other.GetComponent<Obstacle>();
        if (obstacle != null)
        {
            obstacle.Hit(100, ImpactStrength.All);
        }
        else
        {
            Enemy enemy = other.GetComponent<Enemy>();
            if (enemy != null)
            {
				enemy.Damage(100, other.transform.position, Vector3.down * 50.0f, DestructionEffect.None, false);
            }
			
			else
			{
				Herder herder = other.GetComponent<Herder>();
				if(herder != null)
				{
					herder.Hit(100, ImpactStrength.All);
				}
				else
				{
					MainPlayer player = other.GetComponent<MainPlayer>();
					if(player != null) { player.Squash(); }
				}
			}

        }

    }
}
