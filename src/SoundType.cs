/// <summary>
/// Five values; COIN, with value 0, is the enum's default.
/// </summary>
public enum SoundType {
	COIN, CHACHING, FLICK, HURT, EXPLOSION
}
