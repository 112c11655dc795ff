using UnityEngine;

/// <summary>
/// Represents a rolling barrel at the hangar.
/// </summary>
public class RollingBarrel : MonoBehaviour {
    /// <summary>
    /// The radius of the barrel.
    /// </summary>
    public float radius;
    /// <summary>
    /// The circumference of the barrel.
    /// </summary>
    private float c;
    /// <summary>
    /// The speed at which the barrel should roll.
    /// </summary>
    private float speed;

    /// <summary>
    /// Calculates the circumference of the barrel.
    /// </summary>
    void Awake() {
        // The circumference is fixed in Awake, so changing radius later has no effect on the roll
        // angle.
        c = 2*Mathf.PI*radius;
    }

    /// <summary>
    /// Sets the roll speed of the barrel (in units per second).
    /// </summary>
    /// <param name="speed">The roll speed of the barrel.</param>
    public void SetSpeed(float speed) {
        this.speed = speed;
        // Each call raises the barrel by one radius, so it must be called only once or the barrel
        // climbs.
        transform.position += Vector3.up * radius;

        Burner burner = gameObject.GetComponent<Burner>();
        // This assumes the object has a Burner component.
        burner.Ignite();
    }

    /// <summary>
    /// Rolls the barrel and destroys it once it leaves the play area.
    /// </summary>
	void Update () {
        if (GameData.gameState == GameState.PAUSED)
            return;

        float rollDist = speed * Time.deltaTime;

        transform.position += Vector3.right * rollDist;
        // The angle matches the distance travelled; for example radius 0.5 gives c = 3.14, so a
        // 1-unit roll turns about 114.6 degrees.
        transform.Rotate(0, 0, RollDistToAngle(rollDist));

        if (transform.position.x < -3f || transform.position.x > 12f) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Converts a number of units travelled into an angle of rotation.
    /// </summary>
    /// <param name="rollDist">The distance to roll.</param>
    /// <returns>The angle of rotation.</returns>
    private float RollDistToAngle(float rollDist) {
        // A zero radius would divide by zero, so the barrel just slides without turning.
        if (c == 0f)
            return 0f;

        return ((rollDist / c) * 360f);
    }
}
