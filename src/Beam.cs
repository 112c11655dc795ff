/*
 * Draws a short-lived beam between two points with one or more LineRenderers, each set up by a
 * BeamLine. Init must run first. It keeps only the lines whose level range includes the given
 * level, destroys the renderers of the others, samples each line's points and schedules the
 * object's destruction after the longest fade. Update then lowers each active line's alpha every
 * frame. For wavy lines with a change rate, it also shifts the wave phase and resamples the points
 * at a fixed interval. All lines share the endpoints, a random phase and a sideways axis chosen in
 * Init.
 */
using UnityEngine;

public class Beam : MonoBehaviour {

    [System.Serializable]
    public class BeamLine {
        public int minLevel;
        public int maxLevel;
        public LineRenderer lineRenderer;
        public int numPoints;
        public Beam.BeamType beamType;
        public float beamParameter;
        public float beamPeriod;
        public float beamMagnitude;
        public float beamChangeRate;
        public float beamUpdateFrequency;
        public Color startColor;
        public Color endColor;
        public float startWidth;
        public float endWidth;
        public bool startSkinny = true;
        public float fadeDuration;

        private Vector3 offset = Vector3.zero;
        private float fadeSpeed;
        private float nextUpdate;
        private bool skip;

        public void SetOffset(Vector3 offset) {
            this.offset = offset;
        }

        public Vector3 GetOffset() {
            return offset;
        }

        public void SetFadeSpeed(float fs) {
            fadeSpeed = fs;
        }

        public float FadeSpeed() {
            return fadeSpeed;
        }

        public void SetNextUpdate(float nu) {
            nextUpdate = nu;
        }

        public float NextUpdate() {
            return nextUpdate;
        }

        public void SetSkip(bool val) {
            skip = val;
        }

        public bool Skip() {
            return skip;
        }
    }

    public enum BeamType { STRAIGHT, VSIN, HSIN, NOISE, SPIRAL }
    public BeamLine[] beamLines;
    public bool followPlayer;

    private Vector3 startPos;
    private Vector3 endPos;
    private float offset; //offset so waves aren't the same for all beams made in the same frame

    private Vector3 horizontalBasis;

    private Vector3 startOffset;
    private Vector3 startP0;
    private Vector3 startP1;

    private Transform pt;

	/// <summary>
	/// Both point-count setters keep at least two points because SetPoints divides by numPoints -
	/// 1. The new count reaches the renderer only at the next Init.
	/// </summary>
	public void SetNumPoints (int numPoints) {
		for (int i = 0; i < beamLines.Length; i++) {
			beamLines [i].numPoints = numPoints<2?2:numPoints;
		}
	}

	public void MulNumPoints (float mul) {
		for (int i = 0; i < beamLines.Length; i++) {
			// The product is truncated, so 5 points times 0.5 gives 2.
			int temp = (int) (beamLines [i].numPoints * mul);
			beamLines [i].numPoints = temp<2?2:temp;
		}
	}

    public void Init(Vector3 p0, Vector3 p1, int level = 0, Transform pt = null) {
        Debug.Log("init beam");
        startPos = p0;
        endPos = p1;
        this.pt = pt;

        if (followPlayer) {
            // Parenting keeps the world position, so the beam then moves with pt.
            transform.SetParent(pt, true);
        }

        float maxDuration = 0f;

        offset = Random.Range(0f, 1f);
        // This is the horizontal axis perpendicular to the beam, and sideways waves and noise push
        // along it. A vertical beam gives a zero cross product and so no sideways motion.
        horizontalBasis = Vector3.Cross(Vector3.up, p1 - p0).normalized;

        for (int i = 0; i < beamLines.Length; i++) {
            BeamLine beamLine = beamLines[i];
            // Lines outside [minLevel, maxLevel] are marked skipped and lose their LineRenderer,
            // so every later use checks Skip first.
            if (beamLine.minLevel > level || beamLine.maxLevel < level) {
                beamLine.SetSkip(true);
                Destroy(beamLine.lineRenderer);
                continue;
            }
            else {
                beamLine.SetSkip(false);
            }
            // Chosen so the more opaque end reaches zero alpha in fadeDuration seconds: alpha 0.8
            // over 0.4 s gives 2 per second.
            beamLine.SetFadeSpeed(Mathf.Max(beamLine.startColor.a, beamLine.endColor.a) / beamLine.fadeDuration);
            maxDuration = Mathf.Max(maxDuration, beamLine.fadeDuration);

            LineRenderer lr = beamLine.lineRenderer;
            lr.SetColors(beamLine.startColor, beamLine.endColor);
            lr.SetWidth(beamLine.startWidth, beamLine.endWidth);
            // Negative order puts earlier lines in front of later ones.
            lr.sortingOrder = -i;

            int numPoints = (beamLine.numPoints >= 2) ? beamLine.numPoints : 2;
            lr.SetVertexCount(numPoints);
            beamLine.numPoints = numPoints;

            beamLine.SetNextUpdate(Time.time + beamLine.beamUpdateFrequency);

            SetPoints(beamLine);
        }

        // The object lives exactly as long as its slowest fade.
        Destroy(gameObject, maxDuration);
    }

    private void SetPoints(BeamLine bl) {

        if (bl.Skip()) {
            return;
        }

        LineRenderer lr = bl.lineRenderer;
        int numPoints = bl.numPoints;

        for (int i = 0; i < numPoints; i++) {
            float magSkinny = 1f;
            // ni runs from 0 at the start point to 1 at the end.
            float ni = (float)i / (numPoints - 1);

            Vector3 pos = Vector3.Lerp(startPos + bl.GetOffset(), endPos + bl.GetOffset(), ni);
            if (bl.startSkinny) {
                // With startSkinny, displacement ramps up from zero over the first fifth of the
                // beam. At ni = 0.1 it is at half strength.
                magSkinny = Mathf.Min(1f, ni * 5f);
            }

            switch (bl.beamType) {
                // The wave phase is (ni + offset + beamParameter) * beamPeriod full turns, so
                // beamPeriod is the number of waves along the beam. STRAIGHT adds nothing.
                case BeamType.HSIN: pos += magSkinny * bl.beamMagnitude * Mathf.Sin((ni + offset + bl.beamParameter) * bl.beamPeriod * Mathf.PI * 2f) * horizontalBasis; break;
                case BeamType.VSIN: pos += magSkinny * bl.beamMagnitude * Mathf.Sin((ni + offset + bl.beamParameter) * bl.beamPeriod * Mathf.PI * 2f) * Vector3.up; break;
                // Noise is redrawn on every call. With startSkinny it scales linearly with ni
                // instead of using the ramp.
                case BeamType.NOISE: pos += Random.Range(-bl.beamMagnitude, bl.beamMagnitude) * (bl.startSkinny ? ni : 1f) * horizontalBasis; break;
                // Sine upward plus cosine sideways traces a circle of radius beamMagnitude around
                // the straight line.
                case BeamType.SPIRAL:
                    pos += magSkinny * bl.beamMagnitude * Mathf.Sin((ni + offset + bl.beamParameter) * bl.beamPeriod * Mathf.PI * 2f) * Vector3.up;
                    pos += magSkinny * bl.beamMagnitude * Mathf.Cos((ni + offset + bl.beamParameter) * bl.beamPeriod * Mathf.PI * 2f) * horizontalBasis;
                    break;
            }

            lr.SetPosition(i, pos);
            
        }
    }

    void Update() {
        if (GameData.gameState == GameState.PAUSED) {
            return;
        }

        for (int i = 0; i < beamLines.Length; i++) {
            BeamLine beamLine = beamLines[i];

            if (beamLine.Skip()) {
                continue;
            }

            //handle fading
            LineRenderer lr = beamLine.lineRenderer;
            // Alpha drops by FadeSpeed per second and is written back into the settings, so the
            // drop builds up across frames and can go below zero.
            Color startColor = new Color(beamLine.startColor.r, beamLine.startColor.g, beamLine.startColor.b,
                beamLine.startColor.a - Time.deltaTime * beamLine.FadeSpeed());
            Color endColor = new Color(beamLine.endColor.r, beamLine.endColor.g, beamLine.endColor.b,
                beamLine.endColor.a - Time.deltaTime * beamLine.FadeSpeed());
            lr.SetColors(startColor, endColor);
            beamLine.startColor = startColor;
            beamLine.endColor = endColor;

            //handle movement
            if (beamLine.beamType != BeamType.STRAIGHT) {
                // Each update adds interval times rate to the phase, so the phase moves
                // beamChangeRate per second whatever the interval: 0.05 s with rate 2 adds 0.1 per
                // step.
                if (beamLine.beamChangeRate != 0f && Time.time >= beamLine.NextUpdate()) {
                    beamLine.beamParameter += beamLine.beamUpdateFrequency * beamLine.beamChangeRate;
                    SetPoints(beamLine);
                    beamLine.SetNextUpdate(Time.time + beamLine.beamUpdateFrequency);
                }
            }
            
        }
    }
}
