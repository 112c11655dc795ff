/// <summary>
/// Pickup kinds whose int values index PrefabFactory.pickups and PowerupsGUI.labels, with Coin at
/// 0.
/// </summary>
public enum PickupType {
	Coin, Magnet, Speed, Shield, Weapon
}
