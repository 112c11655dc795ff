/// <summary>
/// Kinds of destruction effect; None is value 0, the enum default.
/// </summary>
public enum DestructionEffect {
	None, Explosion, Electricity, Fire, Laser
}
