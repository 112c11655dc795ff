/// <summary>
/// Kinds of death passed to Character.Die, which gibs parts only for Crumble.
/// </summary>
public enum DeathState {
	None, Sweep, Drown, Shock, Crumble, Burn, Squash, Drag, Dead
}
