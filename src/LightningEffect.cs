using UnityEngine;

/// <summary>
/// A fading zigzag arc between two points, redrawn each frame so it flickers.
/// </summary>
public class LightningEffect : LineFader {

	private const int segments = 8;

	public static new LightningEffect Create(Vector3 from, Vector3 to, float duration, Color startColor, Color endColor) {
		return Make<LightningEffect>(from, to, duration, startColor, endColor);
	}

	protected override void Draw() {
		line.SetVertexCount(segments + 1);
		for (int i = 0; i <= segments; i++) {
			Vector3 p = Vector3.Lerp(start, end, (float)i / segments);
			if (i > 0 && i < segments) {
				p += new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f));
			}
			line.SetPosition(i, p);
		}
	}

	protected override void Update() {
		Draw();
		base.Update();
	}
}
