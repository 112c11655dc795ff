/*
 * Slides a UI element sideways between its resting local position and a point slideDist units to
 * its left. SlideIn records the resting position on its first call, re-enables a hidden object at
 * the offset point and clears the offset. SlideOut sets the offset. Each unpaused frame, Update
 * moves the object toward the resting position plus the offset, and deactivates it once it reaches
 * a non-zero offset.
 */
using UnityEngine;

public class SlideInGUIItem : MonoBehaviour
{

    protected Vector3 basePos;
    protected bool baseSet;

    protected Vector3 hideModifier;

    public float slideSpeed = 1000f;
    public float slideDist = 1000f;

    public virtual void SlideIn()
    {
        // Only the first call captures the resting position, so the object must already sit where
        // it should rest when SlideIn is first called.
        if (! baseSet)
        {
            basePos = transform.localPosition;
            baseSet = true;
        }
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            // Only a hidden object starts from the offset point; an active one reverses from
            // wherever it currently is.
            transform.localPosition = basePos + Vector3.left * slideDist;
        }
        hideModifier = Vector3.zero;
    }

    public virtual void hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void SlideOut()
    {
        hideModifier = Vector3.left * slideDist;
    }

    protected virtual void Update()
    {
        if (GameData.gameState == GameState.PAUSED)
        {
            return; 
        }
        Vector3 targetPos = basePos + hideModifier;
        if (transform.localPosition != targetPos)
        {
            // x and y each advance at most slideSpeed*deltaTime per frame while z snaps to the
            // target; at 1000 units/s and 60 fps, a 1000-unit slide takes about 60 frames.
            transform.localPosition = new Vector3(Mathf.MoveTowards(transform.localPosition.x, targetPos.x, slideSpeed * Time.deltaTime), Mathf.MoveTowards(transform.localPosition.y, targetPos.y, slideSpeed * Time.deltaTime), targetPos.z);
            // Arriving at the resting position leaves the object visible; only arriving at the
            // offset calls hide.
            if (transform.localPosition == targetPos && hideModifier != Vector3.zero)
            {
                hide();
            }
        }
    }
}
