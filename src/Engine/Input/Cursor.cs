/*
 * Sprite for pointer images, with a Type list and a native handle field; Awake sets ignoreMouse on
 * every instance.
 */
using System;

public class Cursor : Sprite
{
    public enum Type
    {
        None,
        Default,
        Hand,
        HandAnimated,
        Link,
        Zoom,
        MoveLeft,
        MoveRight,
        MoveUp,
        MoveDown,
        MoveLeftUp,
        MoveRightUp,
        MoveLeftDown,
        MoveRightDown
    }

    public IntPtr systemRepresentation;

    public override void Awake()
    {
        base.Awake();
        ignoreMouse = true;
    }
}
