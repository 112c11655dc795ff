/// <summary>
/// Platform choices; GOOGLE is value 0, the enum default.
/// </summary>
public enum Platform {
	GOOGLE, AMAZON_TV
}
