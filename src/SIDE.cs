// Lane indices of a 10-lane row's walkability, for closing its sides.
public class SIDE {
	public const int LEFT = 0;
	public const int BOTTOM = 1;
	public const int TOP = 8;
	public const int RIGHT = 9;
}
