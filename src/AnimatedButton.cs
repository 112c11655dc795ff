/*
 * Flips the Image's sprite at fps frames per second, using the pressed set while held and the
 * unpressed set otherwise; OnPressed and OnUnpressed switch between them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AnimatedButton : MonoBehaviour {
	private Image image;
	public Sprite[] unpressedSprites;
	public Sprite[] pressedSprites;
	public int fps = 10;
	private bool isPressed = false;
	private int unpressedIndex = 0;
	private int pressedIndex = 0;
	private float nextFrameTime = 0;
	private float framePeriod;

	// Use this for initialization
	void Start () {
		image = GetComponent<Image> ();
		framePeriod = 1.0f / fps;
		// The first frame change comes one period after Start, for example 0.1 seconds at fps 10.
		nextFrameTime = Time.time + framePeriod;
	}
	
	// Update is called once per frame
	void Update () {
		if (image == null)
			return;

		if (Time.time > nextFrameTime) {
			if(isPressed) {
				// An empty set leaves the current sprite in place.
				if(pressedSprites.Length > 0) {
					// Each set keeps its own index, so switching resumes where that set stopped.
					// With 3 sprites, index 2 wraps to 0.
					pressedIndex = (pressedIndex + 1) % pressedSprites.Length;
					image.sprite = pressedSprites[pressedIndex];
				}
			} else {
				if(unpressedSprites.Length > 0) {
					unpressedIndex = (unpressedIndex + 1) % unpressedSprites.Length;
					image.sprite = unpressedSprites[unpressedIndex];
				}
			}
			nextFrameTime = Time.time + framePeriod;
		}
	}

	public void OnPressed() {
		isPressed = true;
	}

	public void OnUnpressed() {
		isPressed = false;
	}
}
