/// <summary>
/// Three values; Pistol, with value 0, is the enum's default.
/// </summary>
public enum WeaponType {
	Pistol, Shotgun, RPG
}
