/*
 * A one-shot tutorial prompt: when a MainPlayer enters, it shows its own type's prompt for 4
 * seconds, hides every other type from Hop up to NumTypes, and destroys itself.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
	public TutorialTriggerType triggerType;

	
	void OnTriggerEnter(Collider other)
	{
		MainPlayer mainPlayer = other.gameObject.GetComponent<MainPlayer> ();

		if (mainPlayer == null)
			return;

		for (TutorialTriggerType type = TutorialTriggerType.Hop; type < TutorialTriggerType.NumTypes; type++)
		{
			// A Clear trigger fails this test for every type, so it hides all prompts.
			if( type == triggerType && triggerType != TutorialTriggerType.Clear)
            {
                TutorialController.ShowGUI(type, 4.0f);
            }
            else
            {
                TutorialController.HideGUI(type);
            }
        }

		Destroy(gameObject);
	}
	
}
