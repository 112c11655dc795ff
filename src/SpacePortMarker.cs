/*
 * Lights marker bulbs in a chasing pattern. The first marker to update becomes the master and
 * moves a shared counter through 0 to 4 every half second. Each marker compares that counter with
 * its own slot, taken from its z position, and shows its bulb only while they match.
 */
using UnityEngine;

public class SpacePortMarker : MonoBehaviour
{

    private static SpacePortMarker master = null;
    private static int curSwitch = 0;
    private static float nextSwitch = 0;
    private int mySwitch;
    private int lastSwitch = -1;
    private const int maxSwitch = 5;
    private const float switchDuration = 0.5f;
    public GameObject bulbOn;

    // Use this for initialization
    void Start()
    {
        // Example: z = 7 gives round(107) % 5 = 2. Adding 100 keeps the result non-negative for z
        // above -100.
        mySwitch = (int)Mathf.Round(transform.position.z + 100) % maxSwitch;
        bulbOn.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // If the master is destroyed, Unity's null comparison lets the next marker to update take
        // over.
        if (master == null) master = this;
        if (master == this)
        {
            if (Time.time >= nextSwitch)
            {
                curSwitch = (curSwitch + 1) % maxSwitch;
                nextSwitch = Time.time + switchDuration;
            }
        }
        // The bulb is updated only when the counter changes, not on every frame.
        if (lastSwitch != curSwitch)
        {
            if (mySwitch == curSwitch)
            {
                bulbOn.SetActive(true);
                foreach (Transform childTransform in bulbOn.transform)
                {
                    // Each time the bulb turns on, it and its direct children are moved onto the
                    // marker's layer.
                    childTransform.gameObject.layer = gameObject.layer;
                }
                bulbOn.layer = gameObject.layer;
            }
            else
            {
                bulbOn.SetActive(false);
            }
            lastSwitch = curSwitch;
        }
    }

}
