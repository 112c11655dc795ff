/*
 * Menu item that turns mostly horizontal input into scroll events on a ScrollRect on its own
 * object. If no ScrollRect is found at Start, it destroys its game object.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ScrollableMenuSelectionItem : MenuSelectionItem
{
    ScrollRect scrollRect;
    public float scrollScale = 1.0f;

    void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
        if (scrollRect == null) Destroy(gameObject);
    }

    public override bool ConsumeInput(Vector2 vec)
    {
        // Input counts as horizontal only when |x| is at least twice |y|. For example, (1, 0.4)
        // scrolls, while (1, 0.6) returns false and leaves the input unconsumed.
        if (Mathf.Abs(vec.x) >= 2 * Mathf.Abs(vec.y))
        {
            var fakeData = new PointerEventData(EventSystem.current);
            // The x value is negated and scaled by scrollScale, and y is sent as zero.
            fakeData.scrollDelta = new Vector2(-vec.x * scrollScale, 0);
            scrollRect.OnScroll(fakeData);
            return true;
        }
        return false;
    }
}
