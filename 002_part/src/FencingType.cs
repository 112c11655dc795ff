public enum FencingType {
	Interior
}
