/*
 * Obstacle with two public methods that each play their own clip at the object's position. Each
 * method skips its clip when it is unassigned.
 */
using UnityEngine;

public class ShipBack : Obstacle {

    public AudioClip doorAudio;
    public AudioClip blastOffAudio;

    public void PlayCloseDoor() {
        if (doorAudio != null) {
            AudioSource.PlayClipAtPoint(doorAudio, transform.position);
        }
    }

    public void PlayBlastOff() {
        if (blastOffAudio != null) {
            AudioSource.PlayClipAtPoint(blastOffAudio, transform.position);
        }
    }

}
