/*
 * A projectile that flies along its forward axis on every unpaused frame and is destroyed on its
 * first collision. Init places and aims it, and a shot that cannot be deflected ignores collisions
 * with its creator's colliders. Deflect can reverse it once; after that, hitting an Enemy damages
 * that enemy too.
 */
using UnityEngine;

public class EnemyProjectile : MonoBehaviour
{
	public Color color;
	public float speed;
	public int damage;
	public GameObject explosionEffect;
	public bool canDeflect;
	public AudioClip impactSound;
	public AudioClip deflectionSound;
	public Transform explosionTransform;
	public ImpactStrength impactStrength;
	private bool hasDeflected = false;
	private bool hasDamagedPlayer = false;
	[HideInInspector] public Enemy shooter;
	
	public void Init(Vector3 position, Vector3 direction, IColliderAccessor creator)
	{	
		transform.position = position;
		transform.rotation = Quaternion.LookRotation(direction);
		shooter = creator as Enemy;
		
		if (!canDeflect && creator != null) {
			var collider1 = GetComponentInChildren<Collider>();
			foreach(var collider2 in creator.Colliders()) {
				Physics.IgnoreCollision(collider1, collider2);
			}
		}
	}
	
	void OnCollisionEnter(Collision other)
	{
		// Damages the player at most once per projectile.
		if (!hasDamagedPlayer)
		{
			MainPlayer mp = other.gameObject.GetComponentInParent<MainPlayer>();
			if (mp != null)
			{
				mp.Damage(damage);
				hasDamagedPlayer = true;
			}
		}
		
		Enemy e = other.gameObject.GetComponent<Enemy>();
		// Only deflected shots hurt enemies, and a kill unlocks the REFLEXES achievement.
		if (e != null && hasDeflected)
		{
			if (e.Damage(damage, transform.position, transform.forward * speed * 5, DestructionEffect.None)) {
				GameServiceManager.Instance.UnlockAchievement(AchievementType.REFLEXES);
			}
		}
		
		Obstacle o = other.gameObject.GetComponent<Obstacle>();
		if (o != null)
		{
			o.Hit(damage, impactStrength);
		}
		
		if (impactSound != null)
		{
			AudioSource.PlayClipAtPoint(impactSound, transform.position);
		}
		
		if (explosionEffect != null)
		{
			Instantiate(explosionEffect, explosionTransform != null ? explosionTransform.position : transform.position, transform.rotation);
		}
	
		Destroy(gameObject);
	}
	
	public void Deflect()
	{
		if (canDeflect && !hasDeflected)
		{
			// Reverses the shot and adds a random yaw of -20 to 19 degrees (integer Random.Range
			// excludes the maximum), so returned shots spread.
			transform.forward = -transform.forward;
			transform.Rotate(Vector3.up, Random.Range(-20, 20));
			hasDeflected = true;
			
			if (explosionEffect != null)
			{
				Instantiate(explosionEffect, explosionTransform != null ? explosionTransform.position : transform.position, transform.rotation);
			}
		}
	}
	
	void Start()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			// Renderer.material gives each renderer its own material instance, so this tint does
			// not change shared materials.
			r.material.color = color;
		}
	}
		
	void Update ()
	{
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}
		
		transform.position += transform.forward * speed * Time.deltaTime;
	}
}
