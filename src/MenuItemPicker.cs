/*
 * Turns a forward ray from this object into menu selection. While the ray hits any collider within
 * 1000 units, the linked model grows, sits above selectSpot and spins; the first frame of a hit
 * sends OnSelected to sibling components. When the ray stops hitting, or the object is disabled,
 * the model's scale, position and rotation are restored and OnDeselected is sent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuItemPicker : MonoBehaviour
{
    public Transform objectTransform;
    public Transform selectSpot; //where to put the selected item
    Vector3 normSize;
    Vector3 selectedSize;
    public float growTime;
    public float growSize;
    float selectedTime;
    bool isSelected;
    public float selectedHeight; //moves the selected object up when selected
    Quaternion rot;
    bool started;
    Transform thisTransform;

    // Use this for initialization
    void Start()
    {
        thisTransform = transform;
        normSize = objectTransform.localScale;
        selectedSize = objectTransform.localScale * growSize;
        rot = objectTransform.rotation;
        started = true;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 forward = thisTransform.TransformDirection(Vector3.forward);
        // Any collider counts; no layer mask or target is checked.
        if (Physics.Raycast(thisTransform.position, forward, 1000))
        {
            if (!isSelected)
            {
                selectedTime = Time.time;
                isSelected = true;

                gameObject.SendMessage("OnSelected");
            }
            // Lerp clamps t to 1, so with growTime 0.5 the model reaches growSize times its scale
            // after half a second and stays there.
            objectTransform.localScale = Vector3.Lerp(normSize, selectedSize, (Time.time - selectedTime) / growTime);
            Vector3 pos = selectSpot.position;
            pos.y += selectedHeight;
            objectTransform.position = pos;
            // Spins about its own up axis at 100 degrees per second.
            objectTransform.RotateAround(objectTransform.position, objectTransform.up, (Time.deltaTime * 100));
        }
        else
        {
            if (isSelected)
            {
                objectTransform.localScale = normSize;
                isSelected = false;
                objectTransform.position = thisTransform.position;
                objectTransform.rotation = rot;
                gameObject.SendMessage("OnDeselected", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void OnDisable()
    {
        // started prevents a reset with unset sizes if the object is disabled before Start has
        // run.
        if (started)
        {
            objectTransform.localScale = normSize;
            isSelected = false;
            objectTransform.position = thisTransform.position;
            objectTransform.rotation = rot;
            gameObject.SendMessage("OnDeselected", SendMessageOptions.DontRequireReceiver);
        }
    }
}
