/*
 * Drives two cameras through static entry points. The first instance to wake becomes the gameplay
 * camera, and any later one becomes the background camera. Effects set flags and target
 * orthographic sizes, and coroutines clear those flags after fixed waits. Update turns the flags
 * into a Perlin-noise shake offset and writes it to the local position each frame. The gameplay
 * camera pushes its death zoom and position onto the background camera, while the background
 * camera eases its own zoom and clear colour toward their targets.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {
  /// <summary>
  /// Set by the first Awake; every later instance overwrites backgroundCamera instead. The static
  /// wrappers below skip null, so calls made before any Awake do nothing.
  /// </summary>
  private static GameCamera gameCamera;
  private static GameCamera backgroundCamera;

  public Vector3 realPosition;
  private Vector3 offset;

  /// <summary>
  /// Static, so the latest duration passed to DoTakeoffEffect applies when the gameplay camera
  /// starts its timer.
  /// </summary>
  private static float takeoffDuration = 1f;
  private static float landingDuration = 1f;

  // Death stuff
  private bool isDoingDeathEffect = false;
  private bool isShaking = false;
  private bool isDoingDamageEffect = false;
  private bool isDoingTakeoffEffect = false;
  private bool isDoingLandingEffect = false;

  private float startOrthoSize;
  private float targetOrthoSize;
  private const float zoomSpeed = 1.0f;
  private const float zoomedOrthoFactor = 0.8f;

  private const float shakeSpeedX = 8f;
  private const float shakeSpeedY = 8f;
  private const float shakeDistDecay = 0.25f;
  /// <summary>
  /// Death-shake amplitude. It decays at shakeDistDecay per second, so 0.5 reaches zero after 2
  /// seconds, and undoDeathEffect restores it.
  /// </summary>
  private float shakeDistX = 0.5f;
  private float shakeDistY = 0.5f;

  private const float backgroundColorChangeRate = 2f;
  private Color backgroundColor = Color.black;

  // Special Zoom stuff
  private bool isZooming = false;
  private const float takeoffZoomFactor = 1.5f;

  private const float landingZoomFactor = 1.5f;

  private const float takeoffZoomSpeed = 0.3f;

  private const float takeoffShakeMagnitude = 0.2f;
  private const float takeoffShakeSpeed = 12f;

  public static void DoDeathEffect(bool shake=true) {
    if (gameCamera != null) {
      gameCamera.doDeathEffect(shake);
    }
  }

  public static void UndoDeathEffect() {
    if (gameCamera != null) {
      gameCamera.undoDeathEffect();
    }
  }

  public static void DoDamageEffect() {
    if (gameCamera != null) {
      gameCamera.doDamageEffect();
    }
  }

  /// <summary>
  /// The duration is stored before the null checks, so it is kept even when no camera exists yet.
  /// Only the gameplay camera shakes and only the background camera zooms.
  /// </summary>
  public static void DoTakeoffEffect(float duration) {
    takeoffDuration = duration;

    if (gameCamera != null) {
      gameCamera.doTakeoffEffect();
    }

    if (backgroundCamera != null) {
      backgroundCamera.doTakeoffZoom();
    }
  }

  public static void DoLandingEffect(float duration) {
    landingDuration = duration;

    if (gameCamera != null) {
      gameCamera.doLandingEffect();
    }

    if (backgroundCamera != null) {
      backgroundCamera.doLandingZoom();
    }
  }

  public static void SetBackgroundColor(Color color) {
    if (backgroundCamera != null) {
      backgroundCamera.backgroundColor = color;
    }
  }

  private void doTakeoffZoom() {
    // Update eases toward this target at takeoffZoomSpeed. From a start size of 5 heading to 7.5,
    // the size reaches 6.5 after 5 seconds, when WaitThenUnzoom snaps it back to 5.
    targetOrthoSize = startOrthoSize * takeoffZoomFactor;
    StartCoroutine(WaitThenUnzoom(5f));
  }

  private void doLandingZoom() {
    // Snaps out to 1.5 times the start size and lets Update ease back in. From 5 it jumps to 7.5
    // and has reached 6.0 when WaitThenUnzoom snaps it to 5.
    backgroundCamera.GetComponent<Camera>().orthographicSize = startOrthoSize * landingZoomFactor;
    targetOrthoSize = startOrthoSize;
    StartCoroutine(WaitThenUnzoom(5f));
  }

  private void doDeathEffect(bool shake) {
    // The shake flag is OR-ed in before the early return, so a repeat call can turn shaking on but
    // never off.
    isShaking = shake || isShaking;
    if (isDoingDeathEffect) {
      return;
    }
    
    // Death zoom to 80% of the start size, eased at zoomSpeed; going from 5 to 4 takes one second.
    targetOrthoSize = startOrthoSize * zoomedOrthoFactor;
    CameraFollow.TargetPlayer(false);

    isDoingDeathEffect = true;
  }

  private void undoDeathEffect() {
    isShaking = false;
    targetOrthoSize = startOrthoSize;
    GetComponent<Camera>().orthographicSize = targetOrthoSize;
    // The background camera took the death zoom from this one, so it is restored with it.
    if (this == gameCamera && backgroundCamera != null) {
      backgroundCamera.targetOrthoSize = targetOrthoSize;
      backgroundCamera.GetComponent<Camera>().orthographicSize = targetOrthoSize;
    }
    CameraFollow.TargetPlayer(true);

    isDoingDeathEffect = false;
    isDoingDamageEffect = false;
    shakeDistX = 0.5f;
    shakeDistY = 0.5f;
    offset = Vector3.zero;
  }

  private void doDamageEffect() {
    if (isDoingDeathEffect || isDoingDamageEffect) {
      return;
    }

    isDoingDamageEffect = true;
    // The damage shake ends after takeoffZoomSpeed seconds, which is 0.3.
    StartCoroutine(WaitThenStopDamageEffect(takeoffZoomSpeed));
  }

  private void doTakeoffEffect() {
    if (isDoingTakeoffEffect) {
      return;
    }

    isDoingTakeoffEffect = true;
    StartCoroutine(WaitThenStopTakeoffEffect(takeoffDuration));
  }

  private void doLandingEffect() {
    // A landing request is dropped while a takeoff shake is still running.
    if (isDoingTakeoffEffect || isDoingLandingEffect) {
      return;
    }

    isDoingLandingEffect = true;
    StartCoroutine(WaitThenStopLandingEffect(landingDuration));
  }

  private System.Collections.IEnumerator WaitThenStopDamageEffect(float waitTime) {
    yield return new WaitForSeconds(waitTime);
    isDoingDamageEffect = false;
  }

  private System.Collections.IEnumerator WaitThenUnzoom(float waitTime) {
    yield return new WaitForSeconds(waitTime);
    targetOrthoSize = startOrthoSize;
    // The background camera's size is set directly, which ends any easing still under way.
    backgroundCamera.GetComponent<Camera>().orthographicSize = targetOrthoSize;
  }

  private System.Collections.IEnumerator WaitThenStopTakeoffEffect(float waitTime) {
    yield return new WaitForSeconds(waitTime);
    isDoingTakeoffEffect = false;
  }

  private System.Collections.IEnumerator WaitThenStopLandingEffect(float waitTime) {
    yield return new WaitForSeconds(waitTime);
    isDoingLandingEffect = false;
  }

  void Awake() {
    if (gameCamera == null) {
      gameCamera = this;
    } else {
      backgroundCamera = this;
    }

    // The size set in the scene at startup is the base that every zoom factor multiplies.
    targetOrthoSize = GetComponent<Camera>().orthographicSize;
    startOrthoSize = targetOrthoSize;

    offset = Vector3.zero;
  }

  void Update() {
    // Only one branch runs per frame, in this priority: damage shake, then takeoff or landing
    // shake, then death zoom and shake. Otherwise the offset decays toward zero at 0.4 per second.
    if (isDoingDamageEffect) {
      // PerlinNoise minus 0.5 lies roughly between -0.5 and 0.5, so with a distance of 0.5 each
      // frame adds up to about 0.25 units per axis. Noise rows 0 and 1 keep X and Y from moving in
      // step.
      offset += transform.right * (Mathf.PerlinNoise(Time.time * shakeSpeedX, 0) - 0.5f) * shakeDistX;
      offset += transform.up * (Mathf.PerlinNoise(Time.time * shakeSpeedY, 1) - 0.5f) * shakeDistY;
    } else if (isDoingTakeoffEffect || isDoingLandingEffect) {
      offset += transform.right * (Mathf.PerlinNoise(Time.time * takeoffShakeSpeed, 0) - 0.5f) * takeoffShakeMagnitude;
      offset += transform.up * (Mathf.PerlinNoise(Time.time * takeoffShakeSpeed, 1) - 0.5f) * takeoffShakeMagnitude;
    } else if (isDoingDeathEffect) {
      GetComponent<Camera>().orthographicSize = Mathf.MoveTowards(GetComponent<Camera>().orthographicSize, targetOrthoSize, zoomSpeed * Time.deltaTime);
      if (this == gameCamera && isDoingDeathEffect) {
        // The background camera copies the current size and target each frame so both cameras zoom
        // together.
        backgroundCamera.GetComponent<Camera>().orthographicSize = GetComponent<Camera>().orthographicSize;
        backgroundCamera.targetOrthoSize = targetOrthoSize;
      }

      if (isShaking) {
        offset += transform.right * (Mathf.PerlinNoise(Time.time * shakeSpeedX, 0) - 0.5f) * shakeDistX;
        offset += transform.up * (Mathf.PerlinNoise(Time.time * shakeSpeedY, 1) - 0.5f) * shakeDistY;

        shakeDistX = Mathf.MoveTowards(shakeDistX, 0f, Time.deltaTime * shakeDistDecay);
        shakeDistY = Mathf.MoveTowards(shakeDistY, 0f, Time.deltaTime * shakeDistDecay);
      }
    } else {
      offset = Vector3.MoveTowards(offset, Vector3.zero, 0.4f * Time.deltaTime);
    }

    transform.localPosition = offset;

    // I don't know why I have to do this. But it doesn't follow the offset otherwise.
    if (this == gameCamera && isDoingDeathEffect) {
      backgroundCamera.transform.localPosition = transform.localPosition;
    }

    if (this == backgroundCamera) {
      // The background camera eases toward its target at 0.3 units per second, which is what moves
      // its takeoff and landing zoom.
      GetComponent<Camera>().orthographicSize = Mathf.MoveTowards(GetComponent<Camera>().orthographicSize, targetOrthoSize, takeoffZoomSpeed * Time.deltaTime);

      if (GetComponent<Camera>().backgroundColor != backgroundColor) {
        // Lerp by a per-frame fraction closes a share of the remaining gap each frame, so the
        // colour approaches the target gradually rather than at a fixed rate.
        GetComponent<Camera>().backgroundColor = Color.Lerp(GetComponent<Camera>().backgroundColor, backgroundColor, Time.deltaTime * backgroundColorChangeRate);
      }
    }

    // Runs on every path. The offset has already been written to the position above, so this pull
    // of 0.2 units per second only affects the next frame.
    offset = Vector3.MoveTowards(offset, Vector3.zero, takeoffShakeMagnitude * Time.deltaTime);
  }
}
