/*
 * One-shot trigger volume: when the main player enters, it starts or stops the rain and sets the
 * sun's target state to match startRain. It then destroys itself, so it fires only once.
 */
using UnityEngine;

public class RainTrigger : MonoBehaviour {

	public bool startRain;

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<MainPlayer>() != null)
        {
            if (startRain)
            {
                RainEffect.StartRaining();
                Sun.SetTargetState(SunStateType.Rainy);
            } else
            {
                RainEffect.StopRaining();
                Sun.SetTargetState(SunStateType.Sunny);
            }
            Destroy(gameObject);
        }
    }
}
