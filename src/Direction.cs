/// <summary>
/// Move directions on the board; None is value 0, the default.
/// </summary>
public enum Direction {
	None, Forward, Back, Left, Right
}
