/// <summary>
/// None has value 0, so an unset soundscape reads as None.
/// </summary>
public enum SoundscapeType {
	None, Graveyard, Prison, Town, Woods
}
