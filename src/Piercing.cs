/// <summary>
/// Piercing levels; None is value 0, the enum default.
/// </summary>
public enum Piercing {
	None, Flesh, Wood, Metal
}
