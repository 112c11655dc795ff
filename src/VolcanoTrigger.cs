/*
 * A one-shot volume: when a MainPlayer enters, start turns on the volcano effect and the lava sun;
 * otherwise it stops the volcano and restores the sunny sun. Other colliders do not use it up.
 */
using UnityEngine;

public class VolcanoTrigger : MonoBehaviour
{
    public bool start;
	
	void OnTriggerEnter(Collider other)
	{
        MainPlayer player = other.GetComponent<MainPlayer>();
        if (player != null)
        {
            if (start)
            {
				RainEffect.StartVolcano();
				Sun.SetTargetState(SunStateType.Lava);
            }        
            else
            {
				RainEffect.StopVolcano();	
				Sun.SetTargetState(SunStateType.Sunny);
            }


            Destroy(gameObject);
        }	
	}
}
