/// <summary>
/// Menus the game can show; START is value 0, the default.
/// </summary>
public enum MenuType {
	START, DEATH, CHARACTERS, WEAPONS
}
