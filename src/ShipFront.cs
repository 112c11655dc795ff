/*
 * Obstacle whose only method plays the door clip at its position when one is set.
 */
using UnityEngine;

public class ShipFront : Obstacle {

    public AudioClip doorAudio;

    public void PlayOpenDoor() {
        if (doorAudio != null) {
            AudioSource.PlayClipAtPoint(doorAudio, transform.position);
        }
    }

}
