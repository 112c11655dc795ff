public interface ICar {
	// Signed speed along x.
	float Speed();
}
