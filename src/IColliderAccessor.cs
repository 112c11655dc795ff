/*
 * Lets an implementer hand out its colliders as an array.
 */
using UnityEngine;

public interface IColliderAccessor {
	Collider[] Colliders();
}
