/*
 * Keeps the most recently awakened instance in a static field, so any code can call ShowInfo to
 * set the message text and play its animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoAnimController : MonoBehaviour {

	[SerializeField] Animation anim;
	[SerializeField] Text text;

	static InfoAnimController infoAnimController;

	// Object management bits.

	public static InfoAnimController Instance()
	{
		return infoAnimController;
	}

	void Awake () {
		infoAnimController = this;
	}

	public void ShowInfo(string s)
	{
		text.text = s;
		anim.Play();
	}
}
