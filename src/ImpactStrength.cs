/// <summary>
/// Impact strengths; Low is value 0, the enum default.
/// </summary>
public enum ImpactStrength {
	Low, Medium, High, All
}
