using UnityEngine;
using UnityEngine.UI;

public class UnlockedCharactersCounter : MonoBehaviour 
{
	Text text;
	
	// Use this for initialization
	void Start () 
	{
		text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Rebuilds the string every frame as "unlocked/18"; the total of 18 is fixed here.
		text.text = "" + GameData.GetNumCharactersUnlocked() + "/" + 18;
	}
}
