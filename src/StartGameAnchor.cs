using UnityEngine;

public class StartGameAnchor : MonoBehaviour {

	/// <summary>
	/// Holds the most recently enabled anchor; it is cleared only if the anchor being disabled is
	/// the current one.
	/// </summary>
	public static Transform current = null;

	/// <summary>
	/// Called when component is enabled.
	/// </summary>
	void OnEnable()
	{
		current = transform;
	}

	/// <summary>
	/// Called when component is disabled.
	/// </summary>
	void OnDisable()
	{
		if (current == transform)
		{
			current = null;
		}
	}
}
