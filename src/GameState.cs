/// <summary>
/// Game phases; CopCar and Liquid skip moving or spawning while PAUSED.
/// </summary>
public enum GameState {
	PLAYING, PAUSED, MENUS, TITLE
}
