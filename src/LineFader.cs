/*
 * Make builds a new GameObject holding the requested subclass and a LineRenderer 0.1 wide, then
 * stores the points, colours and timing. It also schedules the object's destruction after
 * duration. Update scales both colours' alpha linearly from 1 down to 0. For example, one second
 * into a 2-second duration, alpha is 0.5.
 */
using UnityEngine;

/// <summary>
/// A line from start to end that fades out over its duration and is then destroyed.
/// </summary>
public class LineFader : MonoBehaviour {

	protected LineRenderer line;
	protected Vector3 start;
	protected Vector3 end;
	private Color startColor;
	private Color endColor;
	private float duration;
	private float startTime;

	public static LineFader Create(Vector3 start, Vector3 end, float duration, Color startColor, Color endColor) {
		return Make<LineFader>(start, end, duration, startColor, endColor);
	}

	protected static T Make<T>(Vector3 start, Vector3 end, float duration, Color startColor, Color endColor) where T : LineFader {
		GameObject go = new GameObject(typeof(T).Name);
		T fader = go.AddComponent<T>();
		fader.line = go.AddComponent<LineRenderer>();
		fader.line.SetWidth(0.1f, 0.1f);
		fader.start = start;
		fader.end = end;
		fader.startColor = startColor;
		fader.endColor = endColor;
		fader.duration = duration;
		fader.startTime = Time.time;
		// Draw is virtual, so a LightningEffect gets its zigzag here. The Update call sets the
		// colours at once instead of waiting a frame.
		fader.Draw();
		fader.Update();
		Destroy(go, duration);
		return fader;
	}

	protected virtual void Draw() {
		line.SetVertexCount(2);
		line.SetPosition(0, start);
		line.SetPosition(1, end);
	}

	protected virtual void Update() {
		float alpha = 1f - Mathf.Clamp01((Time.time - startTime) / duration);
		Color s = startColor;
		Color e = endColor;
		s.a *= alpha;
		e.a *= alpha;
		line.SetColors(s, e);
	}
}
