/// <summary>
/// Two values; LOW, with value 0, is the enum's default.
/// </summary>
public enum QualityType {
	LOW, HIGH
}
