/// <summary>
/// Single fencing kind, Interior, which Poles passes to makeFencing.
/// </summary>
public enum FencingType {
	Interior
}
