using UnityEngine;

public class CoinsMenuController : MonoBehaviour {
	public ScrollBox3D scrollBox;
	public static bool scrollMakeSound = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	
	/// <summary>
	/// Resets the scroll position every time the coins menu opens.
	/// </summary>
	public void Open () {
			scrollBox.ResetScrollPos();
	}

}
