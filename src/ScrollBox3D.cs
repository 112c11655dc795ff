/*
 * Moves a 3D row of items to follow a UI scroll value, spanning the first-to-last item distance
 * measured in Awake, and restores both to their start positions on reset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScrollBox3D : MonoBehaviour
{

    public Transform firstInList;
    public Transform lastInList;
    public RectTransform scrollPanel;
    Transform thisTransform;
    Vector3 initialPos;
    float fullDistance;
    Vector3 initialScrollPanelPos;

    void Awake()
    {
        thisTransform = transform;
        initialPos = thisTransform.position;
        fullDistance = Vector3.Distance(lastInList.position, firstInList.position);
        initialScrollPanelPos = scrollPanel.position;
    }

    public void ResetScrollPos()
    {
        thisTransform.position = initialPos;
        scrollPanel.position = initialScrollPanelPos;
    }

    public void ResetScrollPosOnCharacter()
    {
    }

    public void Scrolled(Vector2 vec)
    {
        // Offsets along this object's x axis: a scroll x of 0.5 moves the row back by half the
        // first-to-last distance.
        thisTransform.position = initialPos + thisTransform.TransformVector(1, 0, 0) * -vec.x * fullDistance;
    }
}
