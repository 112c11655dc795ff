using UnityEngine;

/// <summary>
/// A menu item that can take gamepad navigation; returns true when it used the input itself.
/// </summary>
public class MenuSelectionItem : MonoBehaviour
{
    public virtual bool ConsumeInput(Vector2 vec)
    {
        return false;
    }
}
