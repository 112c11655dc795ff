/// <summary>
/// Two values; Left, with value 0, is the enum's default.
/// </summary>
public enum RoadDirection {
	Left, Right
}
