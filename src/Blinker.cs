/*
 * Blinks an object by turning every Renderer and Light on it and its children on for onPeriod
 * seconds, then off for offPeriod seconds, over and over.
 */
using UnityEngine;

public class Blinker : MonoBehaviour {

    public float onPeriod;
    public float offPeriod;

    private bool isOn;
    private float nextTransition;

	// Use this for initialization
	void Start () {
        // Begins in the on phase without enabling anything, so the current visibility stays until
        // the first switch turns it all off.
        isOn = true;
        nextTransition = Time.time + onPeriod;
	}
	
	// Update is called once per frame
	void Update () {
        if (Time.time >= nextTransition) {
            if (isOn) {
                // Children are looked up at each switch, so ones added later are included. Each
                // new deadline counts from the current frame, so a late frame delays the cycle
                // instead of shortening the next phase.
                Renderer[] rends = GetComponentsInChildren<Renderer>();
                for (int i = 0; i < rends.Length; i++) {
                    rends[i].enabled = false;
                }
                Light[] lights = GetComponentsInChildren<Light>();
                for (int i = 0; i < lights.Length; i++) {
                    lights[i].enabled = false;
                }

                isOn = false;
                nextTransition = Time.time + offPeriod;
            } else {
                Renderer[] rends = GetComponentsInChildren<Renderer>();
                for (int i = 0; i < rends.Length; i++) {
                    rends[i].enabled = true;
                }
                Light[] lights = GetComponentsInChildren<Light>();
                for (int i = 0; i < lights.Length; i++) {
                    lights[i].enabled = true;
                }

                isOn = true;
                nextTransition = Time.time + onPeriod;
            }
        }
	}
}
