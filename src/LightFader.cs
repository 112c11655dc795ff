/*
 * Fades a Light's intensity linearly toward zero over ttl seconds, computing a fixed rate once at
 * start.
 */
using UnityEngine;

public class LightFader : MonoBehaviour
{
    public float ttl = 0;
    private float rate = 0;
	
	void Start ()
    {
	    if(GetComponent<Light>() != null && GetComponent<Light>().intensity > 0 && ttl > 0f)
        {
            // The rate is negative; intensity 2 with ttl 0.5 gives -4 per second. A ttl of zero or
            // less leaves the rate at 0, so the light never fades.
            rate = -GetComponent<Light>().intensity / ttl;
        }
	}
	
	void Update ()
    {
	    // Stops once intensity is no longer positive, so the last step may leave it slightly below
	    // zero.
	    if(GetComponent<Light>() != null && GetComponent<Light>().intensity > 0)
        {
            GetComponent<Light>().intensity +=  rate * Time.deltaTime;
        }
    }
}
