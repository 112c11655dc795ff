using UnityEngine;

/// <summary>
/// Floating platform of a Liquid row, made from the row's floaterPrefab.
/// </summary>
public class Log : Floater
{
	/// <summary>
	/// Enters at the upstream edge (x -5 or 15) of the owner, keeping its gap to lastFloater ahead;
	/// length cells long (at most 3, the claim slots of a Floater).
	/// </summary>
	public static Floater CreatePlatform(Liquid owner, float speed, Floater lastFloater, int length = 3)
	{
		Log log = Instantiate(owner.floaterPrefab).GetComponent<Log>();
		log.length = length;
		log.speed = speed;
		log.nextFloater = lastFloater;
		log.downSpeed = 1;
		log.upSpeed = 1;
		log.transform.localScale = new Vector3(length, log.transform.localScale.y, log.transform.localScale.z);
		log.transform.position = new Vector3(speed > 0 ? -5 : 15, owner.SurfaceHeight(), owner.transform.position.z);
		log.SetFloatHeights(0.2f);
		log.transform.parent = owner.transform;
		return log;
	}
}
