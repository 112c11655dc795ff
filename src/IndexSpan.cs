// A run of lanes in a row; startIndex -1 means none was found.
public struct IndexSpan {
	public int startIndex;
	public int width;
}
