using UnityEngine;

/// <summary>
/// Checks the player, enemies, cars and other obstacles in that order and acts only on the first
/// match.
/// </summary>
public class Squasher : Obstacle {

	void OnTriggerEnter (Collider other)
	{
		MainPlayer player = other.GetComponent<MainPlayer> ();
		if (player != null) {
			player.Squash ();
			return;
		}
		Enemy enemy = other.GetComponent<Enemy> ();
		if (enemy != null) {
			// Deals 999 damage with a strong downward push and no destruction effect.
			enemy.Damage (999,transform.position,Vector3.down*50f,DestructionEffect.None,false);
			return;
		}
		Car car = other.GetComponent<Car> ();
		if (car != null) {
			car.Flip ();
			return;
		}
		Obstacle obstacle = other.GetComponent<Obstacle> ();
		if (obstacle != null) {
			obstacle.Hit (999,ImpactStrength.All);
			return;
		}
	}
}
