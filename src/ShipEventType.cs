/// <summary>
/// Two values; Takeoff, with value 0, is the enum's default.
/// </summary>
public enum ShipEventType {
	Takeoff, Landing
}
