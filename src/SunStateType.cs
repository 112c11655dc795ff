/// <summary>
/// Six values; Sunny, with value 0, is the enum's default.
/// </summary>
public enum SunStateType {
	Sunny, Rainy, Night, Lava, DeepJungle, CitySunny
}
