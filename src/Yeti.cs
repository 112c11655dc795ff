using UnityEngine;

/// <summary>
/// Snow beast that fights like a melee trooper: it closes in and swipes at arm's reach.
/// </summary>
public class Yeti : Melee {

	public static Yeti Create(Slice slice, int x) {
		return (Yeti)Place(PrefabFactory.Instance.CreateYeti(), slice, x);
	}
}
