/*
 * Draws a black line from a hand to a collar every frame. At start it detaches the dog from its
 * parent so the dog moves on its own.
 */
using UnityEngine;

public class Leash : MonoBehaviour
{
    public GameObject dog;
    public Transform hand;
    public Transform collar;

    private LineRenderer lr;
    
    void Start ()
    {
        dog.transform.parent = null;
        lr = GetComponent<LineRenderer>();
        if(lr != null)
        {
            lr.GetComponent<Renderer>().material.color = Color.black;
        }
    }
    
    void Update()
    {
        if(lr != null)
        {
            // Both ends are refreshed each frame because hand and collar move independently.
            lr.SetPosition(0, hand.position);
            lr.SetPosition(1, collar.position);
        }
    }
}
