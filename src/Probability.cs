public static class Probability {

	/// <summary>
	/// Picks one item with chance weight/total; an item with weight 0 is never picked.
	/// </summary>
	public static T GetWeightedChoice<T>(T[] items, int[] weights) {
		int total = 0;
		for (int i = 0; i < weights.Length; i++) {
			total += weights[i];
		}
		int roll = UnityEngine.Random.Range(0, total);
		for (int i = 0; i < items.Length; i++) {
			if (roll < weights[i]) {
				return items[i];
			}
			roll -= weights[i];
		}
		return items[items.Length - 1];
	}
}
