using UnityEngine;

/// <summary>
/// Base for a part of a projectile that belongs only to weapon levels minLevel..maxLevel; the
/// projectile removes it at Init for any other level.
/// </summary>
public class ProjectileComponent : MonoBehaviour {
	public int minLevel;
	public int maxLevel;
}
